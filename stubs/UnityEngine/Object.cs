// Stand-in for the Unity engine: UnityEngine.Object and ScriptableObject. Own code written from
// what src/ calls; Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Gives every engine object an id and a destroyed flag that makes it compare equal to null;
    /// Destroy only queues the object with Host. Instantiate deep-copies a GameObject hierarchy by
    /// memberwise cloning its components. It then rewrites object references, delegates and nested
    /// serializable values in the copy so they point into the copy, before Host wakes it.
    /// </summary>
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            // Unity puts the type's full name here, as in "Cube (UnityEngine.GameObject)", where
            // this stub uses the short name.
            return name + " (" + GetType().Name + ")";
        }

        // Unity's fake null: a destroyed object equals null.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj);
        }

        /// <summary>Destroys the object once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            float at = Time.time + t;
            Action check = null;
            check = () =>
            {
                if (Time.time >= at) Destroy(obj); else Host.Post(check);
            };
            Host.Post(check);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, true);
        }

        /// <summary>
        /// Deep copy of the hierarchy and its components; references inside the copy point into the
        /// copy.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Unity can clone any Object, a ScriptableObject included; here an original that is
            // neither a Component nor a GameObject fails this cast.
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Value is Component comp && !(comp is Transform))
                {
                    RemapFields(comp, comp.GetType(), map, 0);
                }
            }
            copy.transform.SetParentQuiet(parent, worldPositionStays);
            Host.Refresh(copy);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.activeSelfField = source.activeSelfField;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localEuler = st.localEuler;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.sizeDelta = sr.sizeDelta;
            }
            map[st] = t;
            foreach (Component comp in source.components)
            {
                if (comp is Transform)
                {
                    continue;
                }
                var clone = (Component)comp.MemberwiseClone();
                clone.ResetEngineState(go);
                go.Add(clone);
                map[comp] = clone;
            }
            foreach (Transform child in st.children)
            {
                CopyHierarchy(child.gameObject, map).transform.AttachTo(t);
            }
            return go;
        }

        internal virtual void ResetEngineState(GameObject owner)
        {
            id = ++nextId;
            destroyed = false;
        }

        static readonly MethodInfo Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static IEnumerable<FieldInfo> UserFields(Type type)
        {
            for (; type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        static void RemapFields(object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in UserFields(type))
            {
                f.SetValue(target, Remap(f.GetValue(target), map, depth));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Delegate d:
                    return RemapDelegate(d, map);
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        arr.SetValue(Remap(arr.GetValue(i), map, depth), i);
                    }
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map, depth));
                    }
                    return copy;
            }
            Type t = value.GetType();
            if (!t.IsValueType && depth < 8 && (t.IsSerializable || t.IsDefined(typeof(CompilerGeneratedAttribute))))
            {
                object copy = Clone.Invoke(value, null);
                RemapFields(copy, t, map, depth + 1);
                return copy;
            }
            return value;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                object target = part.Target;
                if (target is Object o)
                {
                    target = map.TryGetValue(o, out Object m) ? m : o;
                }
                else if (target != null)
                {
                    // A lambda's captured objects are remapped too, like a persistent call's target.
                    target = Remap(target, map, 0);
                }
                Delegate next = target == part.Target ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method);
                result = Delegate.Combine(result, next);
            }
            return result;
        }

        /// <summary>
        /// Fields Unity serializes are never null on a new component: strings, lists, arrays and
        /// [Serializable] classes get empty values, as Unity's serializer leaves them.
        /// </summary>
        internal static void FillSerialized(object target, Type type, int depth)
        {
            foreach (FieldInfo f in UserFields(type))
            {
                if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.GetValue(target) != null ||
                    !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    continue;
                }
                Type ft = f.FieldType;
                if (ft == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (ft.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) &&
                    !typeof(Delegate).IsAssignableFrom(ft) && depth < 8 && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(ft);
                    FillSerialized(inner, ft, depth + 1);
                    f.SetValue(target, inner);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Unity calls Awake and OnEnable on a ScriptableObject made by CreateInstance; this
            // stub calls neither and only fills the serialized fields.
            var so = new T();
            FillSerialized(so, typeof(T), 0);
            return so;
        }
    }
}
