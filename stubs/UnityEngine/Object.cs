// Stand-in for the Unity 4 engine API (UnityEngine): Object, Component, Behaviour, MonoBehaviour, ScriptableObject, Coroutine, attributes.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objName = "";

        public Object() { }

        public string name { get => GetObjectName(); set => SetObjectName(value); }
        internal virtual string GetObjectName() => objName;
        internal virtual void SetObjectName(string value) => objName = value;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // Unity's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }
        public override int GetHashCode() => base.GetHashCode();

        internal virtual Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original) => EngineCore.Instantiate(original);
        public static void Destroy(Object obj) => EngineCore.DestroyLater(obj);
        public static void DestroyImmediate(Object obj) => EngineCore.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored and the call always goes to EngineCore.DestroyNow;
        /// Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineCore.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => EngineCore.KeepOnLoad(target);

        // Active scene objects only.
        public static T[] FindObjectsOfType<T>() where T : Object => EngineCore.FindObjectsOfType<T>();
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public GUIText guiText => go.GetComponent<GUIText>();

        internal override string GetObjectName() => go != null ? go.name : objName;
        internal override void SetObjectName(string value) { if (go != null) go.name = value; else objName = value; }

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) EngineCore.RefreshEnabled(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineCore.StartCoroutine(this, routine);

        // Unity only stops coroutines started by name with this overload; none are, so it does nothing.
        public void StopCoroutine(string methodName) { }
        public void StopCoroutine(IEnumerator routine) => EngineCore.StopRoutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.routine.done = true; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.objName = "";
            EngineCore.SendMessageTo(so, "Awake");
            EngineCore.SendMessageTo(so, "OnEnable");
            return so;
        }
    }

    public sealed class Coroutine
    {
        internal readonly EngineCore.Routine routine;
        internal Coroutine(EngineCore.Routine r) { routine = r; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }
}
