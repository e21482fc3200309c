// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity engine): sizes only, no pixels.
namespace UnityEngine {
    public class Texture : Object {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }
    }
}
