// Stand-in for the small UnityEngine enums (Unity engine): Space, SendMessageOptions, LogType.
namespace UnityEngine {
    public enum Space { World = 0, Self = 1 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
