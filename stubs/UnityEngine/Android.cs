// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass and AndroidJavaObject as a stand-in device. Objects keep what is put
// into them, startActivity prints the intent it is handed, and display metrics answer from Screen.dpi. Not the real engine.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string javaClass;
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();
        string action;
        string type;
        string text;
        AndroidJavaObject chooserTarget;

        /// <summary>
        /// The constructor arguments are ignored here, while Unity passes them to the Java
        /// constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            // Only the method names below do anything, and any other name gives default(T). Unity
            // calls the Java method instead and throws AndroidJavaException when there is no such
            // method.
            switch (methodName)
            {
                case "setAction":
                    action = (string)args[0];
                    result = this;
                    break;
                case "setType":
                    type = (string)args[0];
                    result = this;
                    break;
                case "putExtra":
                    extras.Add(new KeyValuePair<string, object>((string)args[0], args[1]));
                    result = this;
                    break;
                case "startActivity":
                    Console.WriteLine("startActivity: " + Describe(args[0]));
                    break;
                case "getWindowManager":
                    result = new AndroidJavaObject("android.view.WindowManager");
                    break;
                case "getDefaultDisplay":
                    result = new AndroidJavaObject("android.view.Display");
                    break;
                // Only xdpi and ydpi are filled in, so Get on other DisplayMetrics fields, such as
                // widthPixels, gives default(T) instead of the device's values.
                case "getMetrics":
                    AndroidJavaObject metrics = (AndroidJavaObject)args[0];
                    metrics.fields["xdpi"] = Screen.dpi;
                    metrics.fields["ydpi"] = Screen.dpi;
                    break;
            }
            return result is T ? (T)result : default(T);
        }

        public T Get<T>(string fieldName)
        {
            object value;
            return fields.TryGetValue(fieldName, out value) && value is T ? (T)value : default(T);
        }

        // Constants answer their own name; UnityPlayer.currentActivity is an activity.
        public T GetStatic<T>(string fieldName)
        {
            object result = fieldName;
            if (fieldName == "currentActivity")
            {
                result = new AndroidJavaObject("android.app.Activity");
            }
            return result is T ? (T)result : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = null;
            if (methodName == "parse")
            {
                AndroidJavaObject uri = new AndroidJavaObject(javaClass);
                uri.text = (string)args[0];
                result = uri;
            }
            else if (methodName == "createChooser")
            {
                AndroidJavaObject chooser = new AndroidJavaObject(javaClass);
                chooser.chooserTarget = (AndroidJavaObject)args[0];
                chooser.text = Convert.ToString(args[1]);
                result = chooser;
            }
            return result is T ? (T)result : default(T);
        }

        // e.g. chooser "Share" -> ACTION_SEND type=text/plain EXTRA_TEXT=hello
        static string Describe(object value)
        {
            AndroidJavaObject o = value as AndroidJavaObject;
            if (o == null)
            {
                return OneLine(Convert.ToString(value));
            }
            if (o.chooserTarget != null)
            {
                return "chooser \"" + OneLine(o.text) + "\" -> " + Describe(o.chooserTarget);
            }
            if (o.text != null)
            {
                return OneLine(o.text);
            }
            StringBuilder s = new StringBuilder(o.action ?? o.javaClass);
            if (o.type != null)
            {
                s.Append(" type=").Append(o.type);
            }
            foreach (KeyValuePair<string, object> extra in o.extras)
            {
                s.Append(' ').Append(extra.Key).Append('=').Append(Describe(extra.Value));
            }
            return s.ToString();
        }

        static string OneLine(string s)
        {
            return (s ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
