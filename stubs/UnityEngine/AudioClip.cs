// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset; the host creates them.
namespace UnityEngine {
    public class AudioClip : Object { }
}
