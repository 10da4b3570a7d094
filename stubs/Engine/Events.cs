// Stand-in for UnityEngine.Events.UnityEvent and UnityEngine.SceneManagement.SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        /// A copy whose listeners are rebound, for Instantiate.
        internal UnityEvent Remap(Func<Delegate, Delegate> rebind)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in listeners)
                copy.listeners.Add((UnityAction)rebind(call));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// At the end of the frame, destroys what DontDestroyOnLoad does not keep and has the host
        /// build the scene again.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            EngineHost.LoadScene(sceneName);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction { }
}
