// Stand-in for UnityEngine.SceneManagement.SceneManager and UnityEngine.AsyncOperation (Unity engine is not available here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A scene load that advances with the frames: progress 0.3, 0.6, 0.9 at the ends of the next
    /// three frames; at the end of the fourth, progress becomes 1, the scene loads, then `completed` is raised.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        int frames;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;

        /// <summary>True when the load was just queued; EngineLoop then loads and calls RaiseCompleted.</summary>
        internal bool Advance()
        {
            if (isDone) return false;
            frames++;
            if (frames < 4) { progress = 0.3f * frames; return false; }
            progress = 1f;
            isDone = true;
            EngineLoop.asyncOps.Remove(this);
            EngineLoop.LoadScene(sceneName);
            return true;
        }

        internal void RaiseCompleted() => completed?.Invoke(this);

        internal static AsyncOperation Done() => new AsyncOperation { progress = 1f, isDone = true };
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the current frame; at once when called outside a frame (see EngineLoop).</summary>
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);

        /// <summary>Null (and an error logged) for a scene nobody registered, as Unity does.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineLoop.HasScene(sceneName)) return null;
            var op = new AsyncOperation { sceneName = sceneName };
            EngineLoop.asyncOps.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Only imported by the game (a using directive needs the namespace to exist).</summary>
    public class AudioMixer : Object { }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Only imported by the game (a using directive needs the namespace to exist).</summary>
    public interface ISocialPlatform { }
}
