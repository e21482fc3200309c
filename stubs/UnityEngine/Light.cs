// Stand-in for UnityEngine.Light (Unity engine): colour, no lighting.
namespace UnityEngine {
    public class Light : Behaviour {
        public Color color { get; set; } = Color.white;
    }
}
