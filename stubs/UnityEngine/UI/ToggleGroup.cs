// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI): of the toggles that name it as their group, turning one on
// turns the others off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class ToggleGroup : UIBehaviour {
    }
}
