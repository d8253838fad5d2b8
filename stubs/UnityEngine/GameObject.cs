// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. Own code written from what src/ calls; Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal event Action Destroyed;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            // Every object gets a RectTransform here, where a new Unity object gets a plain
            // Transform.
            var t = new RectTransform();
            t.Attach(this);
            components.Add(t);
            transform = t;
            if (root)
            {
                Host.roots.Add(this);
            }
        }

        public Transform transform { get; }

        /// <summary>
        /// Any string is accepted; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField)
                {
                    return false;
                }
                Transform p = transform.parentField;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField != value)
            {
                activeSelfField = value;
                Host.Refresh(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            FillSerialized(c, typeof(T), 0);
            c.Attach(this);
            Add(c);
            Host.Refresh(this, c);
            return c;
        }

        /// <summary>Every behaviour is registered with the frame loop once, as it is attached.</summary>
        internal void Add(Component c)
        {
            components.Add(c);
            if (c is Behaviour b)
            {
                Host.behaviours.Add(b);
            }
        }

        internal void OnDestroyed()
        {
            Destroyed?.Invoke();
            Destroyed = null;
        }

        /// <summary>
        /// Active objects only. "/A/B" starts at a root; "A/B" and "B" match the end of a path.
        /// </summary>
        public static GameObject Find(string name)
        {
            bool absolute = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Host.roots.ToList())
            {
                GameObject found = FindIn(root.transform, parts, absolute);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindIn(Transform t, string[] parts, bool absolute)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            if (t.name == parts[parts.Length - 1])
            {
                Transform up = t;
                int i = parts.Length - 1;
                while (i > 0 && up.parentField != null && up.parentField.name == parts[i - 1])
                {
                    up = up.parentField;
                    i--;
                }
                if (i == 0 && (!absolute || up.parentField == null))
                {
                    return t.gameObject;
                }
            }
            foreach (Transform child in t.children.ToList())
            {
                GameObject found = FindIn(child, parts, absolute);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        GameObject owner;

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            owner = go;
        }

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;
        internal bool awoken, started, enableCalled;

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            awoken = started = enableCalled = false;
        }

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField != value)
                {
                    enabledField = value;
                    Host.Refresh(gameObject, this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Host.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Host.Step(co);
            return co;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localEuler;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        /// <summary>
        /// A path of child names; inactive children are found too.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 position
        {
            // Rotation is left out: the parent's scale is applied to localPosition, but it is
            // never rotated as Unity does.
            get { return parentField == null ? localPosition : parentField.position + Vector3.Scale(parentField.lossyScale, localPosition); }
            set { localPosition = parentField == null ? value : Unscale(value - parentField.position, parentField.lossyScale); }
        }

        static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Vector3 eulerAngles
        {
            // Angles are summed without wrapping, so a parent at 350 and a child at 20 read 370;
            // Unity composes rotations and reports 10.
            get { return parentField == null ? localEuler : parentField.eulerAngles + localEuler; }
            set { localEuler = parentField == null ? value : value - parentField.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            SetParentQuiet(p, worldPositionStays);
            Host.Refresh(gameObject);
        }

        internal void SetParentQuiet(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            else
            {
                Host.roots.Remove(gameObject);
            }
            parentField = null;
            if (p != null)
            {
                AttachTo(p);
            }
            else if (!gameObject.isAsset)
            {
                Host.roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                localScale = parentField == null ? scale : Unscale(scale, parentField.lossyScale);
                eulerAngles = euler;
            }
        }

        internal void AttachTo(Transform p)
        {
            parentField = p;
            p.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, around the centre.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Assumes a centred pivot, takes sizeDelta as the whole size and ignores rotation,
            // where Unity builds the corners from the rect, pivot and full transform; a rect at
            // (100, 50) sized (40, 20) at scale 1 gives (80, 40), (80, 60), (120, 60), (120, 40).
            Vector3 c = position, s = lossyScale;
            float w = sizeDelta.x * s.x / 2, h = sizeDelta.y * s.y / 2;
            fourCornersArray[0] = new Vector3(c.x - w, c.y - h, c.z);
            fourCornersArray[1] = new Vector3(c.x - w, c.y + h, c.z);
            fourCornersArray[2] = new Vector3(c.x + w, c.y + h, c.z);
            fourCornersArray[3] = new Vector3(c.x + w, c.y - h, c.z);
        }
    }
}
