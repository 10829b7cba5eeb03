// Stand-in for the Unity engine's Android bridge (UnityEngine.AndroidJNIModule). There is no Java VM here: objects
// can be made, calls do nothing and return the type's default (null for objects and strings).
using System;

namespace UnityEngine
{
    public partial struct jvalue
    {
        public bool z;
        public sbyte b;
        public char c;
        public short s;
        public int i;
        public long j;
        public float f;
        public double d;
        public IntPtr l;
    }

    public delegate void AndroidJavaRunnable();

    public partial class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        protected AndroidJavaObject() { }

        public string ClassName { get; protected set; }

        public void Dispose() { }
        public void Call(string methodName, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
        public FieldType Get<FieldType>(string fieldName) => default;
        public FieldType GetStatic<FieldType>(string fieldName) => default;
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base() { ClassName = className; }
    }

    public partial class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
        public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) => null;
        /// <summary>
        /// Always false here, even when obj is this proxy itself. In Unity it compares the Java
        /// object behind the proxy with obj's.
        /// </summary>
        public virtual bool equals(AndroidJavaObject obj) => false;
        public virtual int hashCode() => GetHashCode();
        public virtual string toString() => ToString();
    }

    public static partial class AndroidJNI
    {
        public static IntPtr GetDirectBufferAddress(IntPtr buf) => IntPtr.Zero;
        public static long GetDirectBufferCapacity(IntPtr buf) => 0;
        public static IntPtr NewDirectByteBuffer(IntPtr buffer, long capacity) => IntPtr.Zero;
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr ExceptionOccurred() => IntPtr.Zero;
        public static void ExceptionClear() { }
        public static void DeleteLocalRef(IntPtr obj) { }
        public static void DeleteGlobalRef(IntPtr obj) { }
        public static IntPtr NewGlobalRef(IntPtr obj) => IntPtr.Zero;
    }

    public static partial class AndroidJNIHelper
    {
        public static bool debug { get; set; }
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature, bool isStatic) => IntPtr.Zero;
        /// <summary>
        /// Gives one zeroed entry per argument, or an empty array for null. Unity converts each
        /// argument into its jvalue.
        /// </summary>
        public static jvalue[] CreateJNIArgArray(object[] args) => new jvalue[args?.Length ?? 0];
        public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }
        public static IntPtr CreateJavaRunnable(AndroidJavaRunnable jrunnable) => IntPtr.Zero;
        public static IntPtr CreateJavaProxy(AndroidJavaProxy proxy) => IntPtr.Zero;
    }
}
