// Stand-in for UnityEngine.Graphics (Unity engine): nothing is drawn, Blit does nothing.
namespace UnityEngine {
    public static class Graphics {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
