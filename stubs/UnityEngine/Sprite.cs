// Stand-in for UnityEngine.Sprite (Unity engine): a named image asset; the host creates them with new Sprite().
namespace UnityEngine {
    public class Sprite : Object {
    }
}
