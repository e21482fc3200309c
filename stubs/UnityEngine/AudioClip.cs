// Stand-in for UnityEngine.AudioClip (Unity engine): a named sound asset with a length; the host creates them.
namespace UnityEngine {
    public class AudioClip : Object {
        public float length { get; set; }
    }
}
