// Stand-in for the copying done by Unity's Object.Instantiate (Unity engine, not available here): the GameObject hierarchy is
// rebuilt with fresh components, then their serialized fields are copied; references to objects inside the copied
// hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        // The copy wakes (Awake, OnEnable) only once it is complete and placed.
        internal static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (original is Component)
                source = ((Component)original).gameObject;
            // Unlike Unity, whose Instantiate also copies other Objects such as ScriptableObjects,
            // this stub copies only GameObjects and components and throws for anything else.
            if (source == null)
                throw new NotSupportedException("Instantiate copies GameObjects and components only: " + original.GetType().Name);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Engine.Suspend();
            try
            {
                GameObject copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (parent != null)
                    t.SetParent(parent, false);
                else if (!hasPose)
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
                if (hasPose)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                Dictionary<object, object> copied = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map, copied);
                }
                return map[original];
            }
            finally
            {
                Engine.Resume();
            }
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            Transform st = src.transform;
            Transform dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            foreach (Component c in src.m_components)
            {
                if (c is Transform)
                    continue;
                Component d = dst.AddComponent(c.GetType());
                if (c is Behaviour)
                    ((Behaviour)d).m_enabled = ((Behaviour)c).m_enabled;
                map[c] = d;
            }
            foreach (Transform child in st.m_children)
                CopyTree(child.gameObject, map).transform.SetParent(dt, false);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Dictionary<object, object> copied)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, copied));
        }

        // Unity's serialized fields: public ones without [NonSerialized] and [SerializeField] ones, of a type Unity
        // serializes. Fields of the stand-ins' own classes are all copied (except delegates and [NonSerialized] ones).
        // The engine's own fields (Object, Component, Behaviour, MonoBehaviour, Transform) are set by CopyTree.
        static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (IsCopied(f))
                        list.Add(f);
                }
            }
            s_fields[type] = list;
            return list;
        }

        static bool IsEngineType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform);
        }

        static bool IsCopied(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            if (f.DeclaringType.Assembly == s_stubs)
                return true;
            if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                return false;
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_stubs)
                return true;
            Type element = ElementType(t);
            if (element != null)
                return ElementType(element) == null && IsSerializable(element);
            if (t.IsArray || t.IsAbstract || t.IsInterface || !t.IsSerializable)
                return false;
            return t.Namespace == null || !t.Namespace.StartsWith("System");
        }

        // The element type of T[] or List<T>, else null.
        static Type ElementType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> copied)
        {
            // A null field of a plain serializable class stays null in the copy here, whereas
            // Unity's serializer fills such a field with a new default instance.
            if (v == null)
                return null;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object c;
                return map.TryGetValue(uo, out c) ? c : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || (t.IsValueType && t.Assembly == s_stubs))
                return v;
            // An object reached twice stays shared in the copy here, unlike Unity's serializer,
            // which gives each field holding a plain serializable class its own separate copy.
            object done;
            if (copied.TryGetValue(v, out done))
                return done;
            Array array = v as Array;
            if (array != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), array.Length);
                copied[v] = na;
                for (int i = 0; i < array.Length; i++)
                    na.SetValue(CopyValue(array.GetValue(i), map, copied), i);
                return na;
            }
            if (v is IList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                copied[v] = nl;
                foreach (object item in (IList)v)
                    nl.Add(CopyValue(item, map, copied));
                return nl;
            }
            IDictionary dict = v as IDictionary;
            if (dict != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                copied[v] = nd;
                foreach (DictionaryEntry e in dict)
                    nd[CopyValue(e.Key, map, copied)] = CopyValue(e.Value, map, copied);
                return nd;
            }
            object copy = NewInstance(t);
            if (!t.IsValueType)
                copied[v] = copy;
            CopyFields(v, copy, map, copied);
            return copy;
        }

        // Made with its parameterless constructor when it has one (field initializers run), as Unity does.
        static object NewInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
