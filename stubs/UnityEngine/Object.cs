// Stand-in for UnityEngine.Object (engine): identity, Unity's "fake null", Instantiate, Destroy, Find.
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
        static int nextId;
        internal int instanceId = NewId();
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;

        internal static int NewId() => System.Threading.Interlocked.Increment(ref nextId);

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroys.Add(new Engine.PendingDestroy { target = obj, time = Time.time + t });
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => Destroy(obj);
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object makes its root survive loads here, while Unity warns that
            // DontDestroyOnLoad works only for root objects.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : class => (T)(object)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.LiveComponents(type).FirstOrDefault() as Object;
        public static T[] FindObjectsOfType<T>() where T : class => Engine.LiveComponents(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.LiveComponents(type).Cast<Object>().ToArray();
    }

    // Deep copy of a GameObject hierarchy for Instantiate.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy);
                copy.instanceId = Object.NewId();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            var go = CloneGo(srcGo, map, created);
            go.name = srcGo.name + "(Clone)";
            // A prefab's clone starts active here even when the prefab is inactive, whereas Unity
            // keeps the prefab's active state.
            if (Resources.IsPrefab(srcGo)) go.activeSelfValue = true;
            foreach (var g in created)
                foreach (var c in g.components)
                    if (!(c is Transform)) Remap(c, map);
            var t = go.transform;
            if (position.HasValue)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && !worldStays)
                t.SetParent(parent, false);
            else
            {
                // The copy starts where the original is in the world.
                t.localPosition = srcGo.transform.position;
                t.localRotation = srcGo.transform.rotation;
                if (parent != null) t.SetParent(parent, true);
            }
            foreach (var g in created) Engine.Register(g);
            Engine.Activate(go);
            if (original is GameObject) return go;
            return (Object)map[original];
        }

        static GameObject CloneGo(GameObject src, Dictionary<object, object> map, List<GameObject> created)
        {
            var go = new GameObject(src.name, false);
            created.Add(go);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                CopyFields(c, copy);
                copy.instanceId = Object.NewId();
                copy.destroyed = false;
                copy.owner = go;
                if (copy is MonoBehaviour mb) mb.ResetLifecycle();
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                var cg = CloneGo(child.gameObject, map, created);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Fields are copied shallowly; arrays, lists and dictionaries get their own copy; delegates (event
        // subscribers of the original) are not copied, as Unity does not serialize them.
        static void CopyFields(object from, object to)
        {
            // Every instance field is copied here, private ones included, and plain class objects
            // stay shared with the original; Unity's Instantiate goes through serialization, so
            // fields it does not serialize keep their defaults and serializable class objects get
            // their own copy.
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var v = f.GetValue(from);
                    if (v is Delegate) v = null;
                    else if (v is Array a) v = a.Clone();
                    else if (v != null && v.GetType().IsGenericType &&
                             (v.GetType().GetGenericTypeDefinition() == typeof(List<>) || v.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                        v = Activator.CreateInstance(v.GetType(), v);
                    f.SetValue(to, v);
                }
        }

        static void Remap(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var v = f.GetValue(target);
                    if (v == null || f.FieldType.IsValueType) continue;
                    if (map.TryGetValue(v, out var m)) f.SetValue(target, m);
                    else if (v is Array a && !a.GetType().GetElementType().IsValueType)
                    {
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) is object e && map.TryGetValue(e, out var me)) a.SetValue(me, i);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && !v.GetType().GetGenericArguments()[0].IsValueType)
                    {
                        for (int i = 0; i < list.Count; i++)
                            if (list[i] is object e && map.TryGetValue(e, out var me)) list[i] = me;
                    }
                }
        }
    }
}
