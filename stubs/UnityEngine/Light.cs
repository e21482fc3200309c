// Stand-in for UnityEngine.Light (Unity engine): colour and intensity, no lighting.
namespace UnityEngine {
    public class Light : Behaviour {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }
}
