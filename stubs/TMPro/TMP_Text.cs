// Stand-in for TextMeshPro (TMPro): TMP_Text, TextMeshProUGUI and TMP_TextInfo, with no layout engine:
// a line of the text is a line on screen.
using UnityEngine.UI;

namespace TMPro {
    public class TMP_TextInfo {
        public int lineCount;
    }

    public abstract class TMP_Text : Graphic {
        protected string m_text = string.Empty;

        public virtual string text {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_TextInfo textInfo {
            get { return GetTextInfo(m_text); }
        }

        public void SetText(string sourceText) { text = sourceText; }

        public TMP_TextInfo GetTextInfo(string text) {
            TMP_TextInfo info = new TMP_TextInfo();
            info.lineCount = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
            return info;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
