// Stand-in for UnityEngine.Shader (Unity engine): a named shader; Find always gives one.
namespace UnityEngine {
    public class Shader : Object {
        public static Shader Find(string name) => new Shader { name = name };
    }
}
