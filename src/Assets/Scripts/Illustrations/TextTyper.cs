/*
 * Types a message into a TextMeshPro label one character per coroutine step, waiting sentencePause
 * after '.', '!' or '?' and letterPause otherwise, and playing a tick every few letters unless
 * NoSound is set. Before each word it lays out the text as it would look with that word added, and
 * inserts a line break first if the word would wrap, so words never jump lines halfway through
 * typing. SetMessage starts a run, ForceMessageToEnd makes the running coroutine append the rest
 * at once, and RaiseMessageEnded clears both flags and fires MessageEnded.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

public class TextTyper : MonoBehaviour {
    public TextMeshProUGUI TextMeshProText;

    public bool NoSound;

    public float letterPause = 0.1f;

    public float sentencePause = 0.3f;

    /// <summary>
    /// Used as a modulus on the running letter count: with 2, a tick plays on every second letter.
    /// </summary>
    [Tooltip("The lower the most frequent")]
    [Range(1, 9)]
    public int SoundEveryLetter = 2;

    private bool _forceMessageToEnd;

    private bool _isMessageEnded = true;

    /// <summary>
    /// Never reset between messages, so the tick cadence carries over from one message to the next.
    /// </summary>
    private int _soundEveryLetterCurrent;

    public event Action MessageEnded;

    private void Awake() {
        _isMessageEnded = true;
        _forceMessageToEnd = false;
    }

    public void SetMessage(string message) {
        // Cancels any typing still in progress so two coroutines never append to the same text.
        StopAllCoroutines();

        _isMessageEnded = false;
        _forceMessageToEnd = false;
        if (message != null) message = message.Trim();
        TextMeshProText.text = string.Empty;
        // A null or whitespace-only message ends at once with an empty label, still firing
        // MessageEnded.
        if (string.IsNullOrEmpty(message))
            RaiseMessageEnded();
        else
            StartCoroutine(TypeText(message));
    }

    public bool IsMessageEnded() { return _isMessageEnded; }

    public void ForceMessageToEnd() { _forceMessageToEnd = true; }

    private IEnumerator TypeText(string message) {
        var charArray = message.ToCharArray();
        int lengthCharArray = charArray.Length;
        bool checkNextWord = false;

        for (int i = 0; i < lengthCharArray; i++) {
            char letter = charArray[i];

            // Appends everything from the current character onward, then leaves the loop and
            // raises the end event.
            if (_forceMessageToEnd) {
                char[] remainingMsg = new char[lengthCharArray - i];
                Array.Copy(charArray, i, remainingMsg, 0, lengthCharArray - i);
                TextMeshProText.text += new string(remainingMsg);
                break;
            }

            if (IsWordDelimiter(letter))
                checkNextWord = true;
            else {
                // First letter after a delimiter starts a word, so the wrap check runs once per
                // word.
                if (checkNextWord) {
                    char[] remainingMsg = new char[lengthCharArray - i];
                    Array.Copy(charArray, i, remainingMsg, 0, lengthCharArray - i);
                    if (IsNextWordWrapped(new string(remainingMsg))) TextMeshProText.text += Environment.NewLine;
                }

                checkNextWord = false;
            }

            TextMeshProText.text += letter;

            // No sound and no wait after the final character, so the end event follows it
            // immediately.
            if (i == lengthCharArray - 1) break;

            _soundEveryLetterCurrent += 1;

            if (_soundEveryLetterCurrent % SoundEveryLetter == 0)
                if (!NoSound)
                    AudioController.Play("TalkingTick");

            var wait = letter == '.' || letter == '!' || letter == '?' ? sentencePause : letterPause;

            yield return new WaitForSeconds(wait);
        }

        RaiseMessageEnded();
    }

    /// <summary>
    /// Apostrophe and hyphen are not delimiters, so "don't" and "well-known" are measured as single
    /// words; the listed characters and any other char.IsPunctuation character are.
    /// </summary>
    private bool IsWordDelimiter(char c) {
        char[] punctuationChars = new[] { ' ', ',', '.', '!', '?', '+', ':', '\n', '\r' }; // punctuation but NOT the quote ' and the - NOR the punctuation from Unicode Basic Multilingual Plane, like " ’ « » characters...
        if (punctuationChars.Contains(c)) return true;

        char[] otherPunctuationChars = new[] { '\'', '-' };
        if (otherPunctuationChars.Contains(c)) return false;

        // Plus ALL unicode BMP characters punctuation !
        return char.IsPunctuation(c);
    }

    /// <summary>
    /// Counts characters up to the first delimiter, then compares the label's last laid-out line
    /// count with the count GetTextInfo gives for the text plus that word.
    /// </summary>
    private bool IsNextWordWrapped(string remainingMsg) {
        // Find next word length
        var nextWordLength = 0;
        for (nextWordLength = 0; nextWordLength < remainingMsg.Length; nextWordLength++)
            if (IsWordDelimiter(remainingMsg[nextWordLength]))
                break;

        // Store current number of lines.
        var currentLineCount = TextMeshProText.textInfo.lineCount;

        // Add the new word to the end of the string, storing in a different variable so we don't actually make the changes to our text object.
        string futureText = TextMeshProText.text + remainingMsg.Substring(0, nextWordLength);

        TMP_TextInfo futureTextInfo = TextMeshProText.GetTextInfo(futureText);


        // Store new number of lines.
        var newLineCount = futureTextInfo.lineCount;

        // If there is a difference (there is a new line), return true.
        return currentLineCount != newLineCount;
    }

    private void RaiseMessageEnded() {
        _isMessageEnded = true;
        // Clearing the force flag here keeps a forced end from skipping the next message.
        _forceMessageToEnd = false;
        MessageEnded?.Invoke();
    }

    public void UseSound(bool activate) { NoSound = !activate; }
}
