// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // awake: 0 not yet, 1 inside Awake, 2 done. on: OnEnable sent and not yet OnDisable.
        internal int awake;
        internal bool started, on;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartNamed(methodName); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartNamed(methodName, value); }

        Coroutine StartNamed(string methodName, params object[] args)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, null); }

        internal override void OnCloned() { awake = 0; started = on = false; }
    }
}
