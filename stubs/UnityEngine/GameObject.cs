// Stand-in for the Unity 4 engine API (UnityEngine): GameObject and Transform (hierarchy, lookups, pose math).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool activeSelfFlag = true, isAsset, keepOnLoad, dying;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { EngineCore.Register(this); }

        // Asset objects (loaded from a bundle) are templates: not in the scene until instantiated.
        internal GameObject(string name, bool asset)
        {
            objName = name;
            isAsset = asset;
            tr = new Transform { go = this };
            components.Add(tr);
        }

        public Transform transform => tr;
        public bool activeSelf => activeSelfFlag;
        /// <summary>
        /// The layer takes any int in this stub, unlike Unity, which accepts only 0 to 31 and logs
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value; }

        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();

        public void SetActive(bool value) => EngineCore.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)EngineCore.AddComponent(this, typeof(T));

        public Component AddComponent(string className)
        {
            var type = EngineCore.FindComponentType(className);
            if (type == null)
            {
                EngineCore.LogWarning("AddComponent: no component type named '" + className + "'");
                return null;
            }
            return EngineCore.AddComponent(this, type);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (var o in EngineCore.Subtree(this))
                if (EngineCore.ActiveChain(o))
                {
                    var c = o.GetComponent<T>();
                    if (c != null) return c;
                }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            foreach (var o in EngineCore.Subtree(this))
                if (includeInactive || EngineCore.ActiveChain(o)) list.AddRange(o.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => EngineCore.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => EngineCore.SendMessage(this, methodName, value, true);

        // Active scene objects only; "a/b" walks down from an object named a, "/a/b" from a root named a.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var o in EngineCore.SceneObjects())
                    if (o.name == name && EngineCore.IsActive(o)) return o;
                return null;
            }
            bool rooted = name.StartsWith("/");
            var segs = name.Trim('/').Split('/');
            foreach (var o in EngineCore.SceneObjects())
            {
                if (o.name != segs[0] || !EngineCore.IsActive(o) || (rooted && o.tr.parentTr != null)) continue;
                var t = o.tr;
                for (int i = 1; i < segs.Length && t != null; i++)
                {
                    Transform next = null;
                    foreach (var c in t.children) if (c.go.name == segs[i] && EngineCore.IsActive(c.go)) { next = c; break; }
                    t = next;
                }
                if (t != null) return t.go;
            }
            return null;
        }

        /// <summary>
        /// A tag that no object has gives an empty array in this stub, even when the tag is not
        /// defined, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var o in EngineCore.SceneObjects()) if (o.tag == tag && EngineCore.IsActive(o)) list.Add(o);
            return list.ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => parentTr; set => EngineCore.SetParent(this, IsNull(value) ? null : value); }
        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }

        public Vector3 position
        {
            get => parentTr == null ? lpos : parentTr.TransformPointInternal(lpos);
            set => lpos = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTr == null ? lrot : parentTr.rotation * lrot;
            set => lrot = parentTr == null ? value : Quaternion.InverseInternal(parentTr.rotation) * value;
        }

        // Like Unity's, exact only without rotated, non-uniformly scaled parents.
        public Vector3 lossyScale
        {
            get
            {
                if (parentTr == null) return lscale;
                var p = parentTr.lossyScale;
                return new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z);
            }
        }

        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal Vector3 TransformPointInternal(Vector3 p)
        {
            var v = lpos + lrot * new Vector3(p.x * lscale.x, p.y * lscale.y, p.z * lscale.z);
            return parentTr == null ? v : parentTr.TransformPointInternal(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = parentTr == null ? position : parentTr.InverseTransformPoint(position);
            var v = Quaternion.InverseInternal(lrot) * (p - lpos);
            return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
        }

        internal static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Translate(Vector3 translation) => position = position + rotation * translation;

        public void Rotate(float xAngle, float yAngle, float zAngle) => lrot = lrot * Quaternion.Euler(xAngle, yAngle, zAngle);

        // Direct children by name; "a/b" paths; inactive children are found too.
        public Transform Find(string name)
        {
            var t = this;
            foreach (var seg in name.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == seg) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
