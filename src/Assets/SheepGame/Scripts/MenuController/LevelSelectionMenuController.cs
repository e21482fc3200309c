/*
 * Builds the level-selection grid at start. Each grid child whose name begins with "Level" and
 * that PlaySettings reports as unlocked is replaced in the same slot by an active copy of the
 * enabled template. The copy keeps the level name, shows the level number and shows a star sprite
 * for 0 to 3 stars, or hides the star image for -1. Other children stay as placed. The remaining
 * methods return to the main menu or play UI sounds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionMenuController : MonoBehaviour {
    public GridLayoutGroup LevelGrid;
    public GameObject EnabledLevelTemplate;
    public Sprite NoStar;
    public Sprite OneStar;
    public Sprite TwoStar;
    public Sprite ThreeStar;

    void Start() {
        // The template is hidden; only its copies are activated.
        EnabledLevelTemplate.SetActive(false);
        var childCount = LevelGrid.transform.childCount;

        for (var i = 0; i < childCount; i++) {
            var child = LevelGrid.transform.GetChild(i);
            var name = child.name;

            if (!name.StartsWith("Level")) {
                continue;
            }

            if (PlaySettings.IsLevelUnlocked(name)) {
                var levelStars = PlaySettings.GetLevelStars(name);
                // Unparenting first removes the old child from the grid immediately, because
                // Destroy takes effect only at the end of the frame. The copy then takes index i,
                // so the order and the loop's child indices stay aligned.
                child.SetParent(null);
                Destroy(child.gameObject);
                child = Instantiate<GameObject>(EnabledLevelTemplate).transform;
                child.gameObject.name = name;
                child.gameObject.SetActive(true);
                // Passing false keeps the copy's local layout values instead of its world
                // position.
                child.SetParent(LevelGrid.gameObject.transform, false);
                child.SetSiblingIndex(i);
                var textComponent = child.GetChild(0).GetComponent<TextMeshProUGUI>();

                var levelNumber = LevelManager.ExtractLevelNumber(name);
                textComponent.SetText(levelNumber.ToString());


                var image = child.GetChild(1).GetComponent<Image>();
                // Star values other than -1 to 3 leave the template's sprite unchanged.
                if (levelStars == -1) {
                    image.gameObject.SetActive(false);
                }
                else if (levelStars == 0) {
                    image.sprite = NoStar;
                }
                else if (levelStars == 1) {
                    image.sprite = OneStar;
                }
                else if (levelStars == 2) {
                    image.sprite = TwoStar;
                }
                else if (levelStars == 3) {
                    image.sprite = ThreeStar;
                }
            }
        }
    }

    public void GoToMainMenu() {
        LevelManager.LoadMenu("MainMenu");
    }

    public void PlaySoundGoForward() {
        AudioController.Play("UI.GoForward");
    }

    public void PlaySoundGoBack() {
        AudioController.Play("UI.GoBack");
    }
}
