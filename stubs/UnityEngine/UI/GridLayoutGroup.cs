// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI): holds its children in order; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class GridLayoutGroup : UIBehaviour { }
}
