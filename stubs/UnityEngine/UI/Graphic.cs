// Stand-in for UnityEngine.UI.Graphic and Image (Unity UI): a colour and a sprite, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite { get; set; }
    }
}
