// Stand-in for UnityEngine.Time and UnityEngine.Application: game time in fixed frame steps, scene loading, paths.
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static float timeScale { get; set; } = 1f;
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Always reports Android and never the editor, whatever machine runs the program, where
        /// Unity reports the platform actually in use.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "PersistentData")).FullName; }
        }

        public static void LoadLevel(string name) { Engine.nextScene = name; Engine.nextOp = null; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.nextScene = name;
            return Engine.nextOp = new AsyncOperation { progress = 0.9f };
        }
        public static void Quit() { Engine.Quit = true; }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }
}
