// Stand-in for the Unity engine: message dispatch by name, found by reflection on the script's class
// and its base classes (private and protected methods too), as Unity calls Awake, Update, OnTrigger*2D...
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition) { m = candidate; break; }
                return cache[(type, name)] = m;
            }
        }

        /// <summary>Calls the named method on one behaviour, if it has one. An IEnumerator result runs as a
        /// coroutine unless the caller asks for the result itself.</summary>
        internal static object Invoke(Behaviour target, string name, object arg = null, bool returnResult = false)
        {
            if (!(target is MonoBehaviour mb) || target.destroyed) return null;
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            object result = null;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            if (returnResult) return result;
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
            return true;
        }

        /// <summary>SendMessage: every MonoBehaviour on the object that has the method receives it. Physics
        /// messages reach disabled behaviours too, as in Unity.</summary>
        internal static bool Send(GameObject go, string name, object arg, bool physics)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (mb.awoken || !physics) && Find(mb.GetType(), name) != null)
                {
                    received = true;
                    Invoke(mb, name, arg);
                }
            return received;
        }
    }
}
