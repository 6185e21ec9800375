// Stand-in for the Unity engine (UnityEngine.Object): identity, Unity's fake null, deferred Destroy,
// Instantiate with Unity's serializer rules, and the object searches the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        internal bool destroyPending;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return this == (other as Object) && (other is Object || other == null); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Host.ScheduleDestroy(obj, Time.time + t); return; }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            Host.QueueDestroy(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity accepts only a root object or a component on one and warns otherwise. Here a
            // child's root is marked instead, and only a flag is set rather than a move to a
            // separate scene.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }


        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        { return (T)Cloner.Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        { return (T)Cloner.Clone(original, parent, false, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        { return Cloner.Clone(original, null, false, position, rotation); }
    }


    /// <summary>Unity's serializer, as far as the game relies on it: which fields it keeps, their
    /// defaults on a new component, and the deep copy that Instantiate makes.</summary>
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>Fields Unity would serialize on this type (engine components keep all their state).</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) break;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Backing fields of auto-properties carry CompilerGeneratedAttribute, so
                        // they are skipped even when marked [field: SerializeField], which Unity
                        // does serialize.
                        if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute)) && !IsEngineType(t)) continue;
                        if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                    }
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsSerializableStruct(Type t) { return t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsEngineType(t) && t.IsDefined(typeof(SerializableAttribute), false); }

        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>A field Unity serializes is never null on a new object: strings are empty, arrays and
        /// lists empty, [Serializable] classes made, [Serializable] structs filled alike (scene data would fill them).</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Filling stops below nesting depth 7, while Unity's serializer goes down to 10
            // levels.
            if (depth > 7 || target == null) return;
            Type type = target.GetType();
            if (IsEngineType(type) && target is Object) return;
            foreach (FieldInfo f in depth == 0 ? SerializedFields(type) : DataFields(type))
            {
                if (IsSerializableStruct(f.FieldType)) { object boxed = f.GetValue(target); FillDefaults(boxed, depth + 1); f.SetValue(target, boxed); continue; }
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    object value = NewInstance(ft);
                    f.SetValue(target, value);
                    FillDefaults(value, depth + 1);
                }
            }
        }

        static FieldInfo[] DataFields(Type type)
        {
            // GetFields without DeclaredOnly returns no private fields of base classes. A private
            // [SerializeField] field inherited by a nested [Serializable] class is therefore
            // neither filled nor copied here, though Unity serializes it.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))).ToArray();
        }

        /// <summary>Copies serialized state of one component onto another, remapping references to objects
        /// of the cloned hierarchy.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            FieldInfo[] fields = from is Object ? SerializedFields(from.GetType()) : DataFields(from.GetType());
            foreach (FieldInfo f in fields)
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 7) return value;
            if (value is Array)
            {
                Array arr = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)value, copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (IsSerializableClass(t) || t.IsValueType && !IsEngineType(t))
            {
                object copy = t.IsValueType ? value : NewInstance(t);
                if (t.IsValueType) copy = RuntimeHelpers.GetObjectValue(value);
                foreach (FieldInfo f in DataFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // A value of a type Unity does not serialize, such as a Dictionary in a public field,
            // is shared by reference with the clone here. Unity leaves such a field as the new
            // object's constructor and field initializers make it.
            return value;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Serializer.NewInstance(original.GetType());
                Serializer.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) Serializer.CopyFields(from, pair.Value, map);
            Transform rt = root.transform;
            rt.CopyLocal(source.transform);
            if (parent != null) rt.SetParent(parent, worldPositionStays);
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            root.Register();
            root.Activate(true);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.layer = source.layer;
            go.tag = source.tag;
            go.isStatic = source.isStatic;
            go.activeSelf_ = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Serializer.NewInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled_ = b.enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.CopyLocal(child);
                childCopy.transform.parent_ = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }
    }
}
