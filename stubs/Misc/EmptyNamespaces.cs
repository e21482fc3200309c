// Stand-in for namespaces that a game file names without using anything from them: CaldeRio3.Fungus (Fungus
// storytelling asset) and UnityEngine.U2D (Unity's 2D sprite module). A namespace exists only through a type in it.
namespace CaldeRio3.Fungus {
    class NamespaceMarker {
    }
}

namespace UnityEngine.U2D {
    class NamespaceMarker {
    }
}
