// Stand-in for Unity's Android bridge (AndroidJavaObject/Class) and TouchScreenKeyboard: calls are printed, answers are what the host set (engine not available).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Console.WriteLine("Java new " + className + Args(args));
        }
        private protected AndroidJavaObject(string className, bool quiet) { this.className = className; }

        private protected static string Args(object[] args)
        {
            return "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject j ? j.className : Convert.ToString(a))) + ")";
        }

        static readonly Dictionary<string, string> answers = new Dictionary<string, string>();

        /// <summary>Host: the Java side answers this call, written as printed (e.g. DetectGame("com.x")), with the value.</summary>
        public static void SetAnswer(string call, string answer) { answers[call] = answer; }

        // The Java side answers what the host set, else nothing; an object-typed answer is a stand-in Java object, so that chained calls go on.
        private protected T Answer<T>(string member, object[] args)
        {
            string call = member + Args(args);
            Console.WriteLine("Java " + className + "." + call);
            if (answers.TryGetValue(call, out string answer)) return (T)Convert.ChangeType(answer, typeof(T), CultureInfo.InvariantCulture);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member, true) : default(T);
        }

        internal static void ClearAnswers() { answers.Clear(); }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }

        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, new object[0]); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    public class TouchScreenKeyboard
    {
        static TouchScreenKeyboard last;

        public string text { get; set; }
        public bool done { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            Console.WriteLine("Keyboard open: " + text);
            return last = new TouchScreenKeyboard { text = text };
        }

        /// <summary>Host: the user types text into the last opened keyboard and closes it.</summary>
        public static void Submit(string text)
        {
            if (last == null) return;
            last.text = text;
            last.done = true;
            last = null;
        }

        internal static void Clear() { last = null; }
    }
}
