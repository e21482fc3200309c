// Stand-in for UnityEngine.Texture and RenderTexture (Unity engine): no pixels.
namespace UnityEngine {
    public class Texture : Object { }

    public class RenderTexture : Texture { }
}
