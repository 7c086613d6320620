// Stand-in for the Unity player loop: the host steps frames and drives the MonoBehaviour life cycle (engine not available).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static int frame;
        internal static bool inFrame, inEndOfFrame;
        static bool inBackground;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Raised once a frame after Update and the coroutines (LeanTween and the service stand-ins hook in).</summary>
        public static event Action OnFrame;

        /// <summary>The live root objects of the scene.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(o => !o.asset && ReferenceEquals(o.transform.m_parent, null)).ToList(); }
        }

        /// <summary>Runs the given number of frames of 1/60 s on the simulated clock; none while the app is paused.</summary>
        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !inBackground; i++) Frame();
        }

        static void Frame()
        {
            frame++;
            Input.BeginFrame();
            inFrame = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.on || mb.started) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.on && mb.started) Send(mb, "Update");
            Coroutines.RunDue();
            foreach (Action listener in OnFrame?.GetInvocationList() ?? new Delegate[0])
                try { listener(); } catch (Exception e) { LogException(e); }
            inEndOfFrame = true;
            Coroutines.RunEndOfFrame();
            inFrame = inEndOfFrame = false;
        }

        /// <summary>Raised by Reset, for stand-ins that keep state of their own (the ad SDK's shared video).</summary>
        public static event Action Resetting;

        /// <summary>Destroys every object (without callbacks), sets the clock back to 0 and drops pending input and coroutines.</summary>
        public static void Reset()
        {
            if (Resetting != null) Resetting();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            Coroutines.Clear();
            Resources.Clear();
            Input.Clear();
            TouchScreenKeyboard.Clear();
            AndroidJavaObject.ClearAnswers();
            frame = 0;
            inFrame = inEndOfFrame = inBackground = false;
        }

        /// <summary>Sends OnApplicationPause(paused) to every active MonoBehaviour; no frames run until the app resumes.</summary>
        public static void Pause(bool paused)
        {
            inBackground = paused;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.on) Send(mb, "OnApplicationPause", paused);
        }

        internal static double Now { get { return frame * FrameSeconds; } }

        // Runs the action once, in the next frame's OnFrame (the service stand-ins' asynchronous answers).
        internal static void NextFrame(Action action)
        {
            Action once = null;
            once = () => { OnFrame -= once; action(); };
            OnFrame += once;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[key] = found;
        }

        // Calls a message method of the game's script if it has one; exceptions are logged, as Unity does.
        static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return null;
        }

        internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }

        internal static Component AddComponent(GameObject go, Type type)
        {
            int placeholdersFrom = go.transform.m_children.Count;
            Component c = Scene.Create(go, type);
            if (go.activeInHierarchy)
            {
                if (c is MonoBehaviour mb) Activate(mb);
                foreach (Transform child in go.transform.m_children.Skip(placeholdersFrom).ToArray()) Wake(child.gameObject);
            }
            return c;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.awake == 0)
            {
                mb.awake = 1;
                Send(mb, "Awake");
                mb.awake = 2;
            }
            if (mb.awake == 2 && mb.enabled && !mb.on && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.on = true;
                Send(mb, "OnEnable");
            }
        }

        // Brings the life cycle of an object tree in line with its activity: Awake and OnEnable, root first.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Activate(mb);
            foreach (Transform child in go.transform.m_children.ToArray()) Wake(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb, true);
            foreach (Transform child in go.transform.m_children.ToArray()) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) Coroutines.Stop(mb, null);
            if (!mb.on) return;
            mb.on = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.destroyed) return;
            if (mb.enabled) { if (mb.gameObject.activeInHierarchy) Activate(mb); }
            else Disable(mb, false);
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                DestroyTree(go);
                go.transform.Attach(null);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) { Disable(mb, true); behaviours.Remove(mb); }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = Scene.CloneTree(original);
            root.name = original.name + "(Clone)";
            root.transform.Attach(parent);
            Wake(root);
            return root;
        }
    }
}
