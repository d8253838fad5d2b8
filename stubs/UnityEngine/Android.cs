// Stand-in for the Unity engine's Android bridge (a device: plain stand-in). Calls are recorded
// in Host.Record; a call handed an AndroidJavaRunnable runs it (Android's UI thread is the frame
// loop here); a call that returns an object returns a stand-in object, so call chains go on.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java object is made; Unity builds the Java object from
        /// them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Send(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Send(methodName, args);
            return Result<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Send(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Send(methodName, args);
            return Result<ReturnType>(methodName);
        }

        public void Set<FieldType>(string fieldName, FieldType val)
        {
            Host.Record.Add("java " + className + "." + fieldName + " = " + val);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(fieldName);
        }

        /// <summary>
        /// Empty here; Unity releases the Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        void Send(string methodName, object[] args)
        {
            Host.Record.Add("java " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject j ? j.className : Convert.ToString(a))) + ")");
            foreach (AndroidJavaRunnable run in args.OfType<AndroidJavaRunnable>())
            {
                Host.Post(() => run());
            }
        }

        /// <summary>
        /// Any return type other than AndroidJavaObject gives its default, such as null or 0; Unity
        /// hands back what the Java side returns.
        /// </summary>
        ReturnType Result<ReturnType>(string name)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(ReturnType)))
            {
                return (ReturnType)(object)new AndroidJavaObject(className + "." + name);
            }
            return default(ReturnType);
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }

        /// <summary>A call from Java: reaches the C# method of that name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m.Invoke(this, args) as AndroidJavaObject;
        }
    }
}
