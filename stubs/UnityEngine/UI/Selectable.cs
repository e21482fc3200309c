// Stand-in for UnityEngine.UI.Selectable and ColorBlock (Unity UI): interactable flag and the state colours.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public struct ColorBlock {
        public Color normalColor;
        public Color disabledColor;

        /// <summary>
        /// Unity's default also sets highlighted, pressed and selected colours and a fade time.
        /// </summary>
        public static ColorBlock defaultColorBlock {
            get {
                ColorBlock block;
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                return block;
            }
        }
    }

    public class Selectable : UIBehaviour {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    }
}
