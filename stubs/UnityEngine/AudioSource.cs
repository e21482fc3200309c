// Stand-in for UnityEngine.AudioSource (Unity engine): no sound.
namespace UnityEngine {
    public class AudioSource : Behaviour { }
}
