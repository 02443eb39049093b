// Stand-in for the Unity engine (UnityEngine): the Android JNI bridge. There is no Java here: calls are recorded only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        /// <summary>Every bridge call made, as "class.method".</summary>
        public static readonly List<string> Calls = new List<string>();
        public static int PushLocalFrame(int capacity) => 0;
        public static IntPtr PopLocalFrame(IntPtr ptr) => IntPtr.Zero;
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            AndroidJNI.Calls.Add(className + ".<init>");
        }

        public T Call<T>(string methodName, params object[] args) { AndroidJNI.Calls.Add(m_ClassName + "." + methodName); return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public void CallStatic(string methodName, params object[] args) => AndroidJNI.Calls.Add(m_ClassName + "." + methodName);
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default; }
        public void SetStatic<T>(string fieldName, T value) => AndroidJNI.Calls.Add(m_ClassName + "." + fieldName);
        public T GetStatic<T>(string fieldName) { AndroidJNI.Calls.Add(m_ClassName + "." + fieldName); return default; }
    }

    /// <summary>A C# object that Java code would call through an interface.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) => this.javaInterface = javaInterface;
    }
}
