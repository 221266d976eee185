// Part of the stand-in of Unity 4 (not Unity itself): Object, its lifetime, Instantiate and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => o == null ? !Alive(this) : o is Object b && this == b;
        public override int GetHashCode() => id;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Host.pendingDestroy.Contains(obj)) Host.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => type == typeof(GameObject)
            ? Host.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.inScene).ToArray()
            : Host.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy && c.gameObject.inScene).ToArray();

        // ---- Instantiate: a hierarchy copy with Unity's serialization rules ----

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // The copy is shallow, so reference fields such as a Mesh's vertex, uv and
                // triangle arrays stay shared with the original; Unity's Instantiate gives an
                // asset copy its own data.
                var asset = (Object)original.MemberwiseClone();
                asset.id = ++nextId;
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Host.hold++;
            try
            {
                copy = CopyTree(srcGo, null, map);
                copy.name = srcGo.name + "(Clone)";
                if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.localRotation = rotation.Value; }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            }
            finally { Host.hold--; }
            Host.RefreshTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { active = src.active, tag = src.tag };
            var t = g.transform;
            map[src] = g;
            map[src.transform] = t;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (parent != null) t.SetParentRaw(parent);
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = g.AddRaw(c.GetType());
            foreach (var child in src.transform.children.ToList()) CopyTree(child.gameObject, t, map);
            return g;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Built-in components copy all their data; scripts and [Serializable] classes copy what Unity serializes.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            bool builtin = src.GetType().Assembly == typeof(Object).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!builtin && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
        }

        static bool Serialized(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]))
            || (t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t));

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null script field stays null in the copy; Unity's serializer cannot keep null
                // in a [Serializable] class, array or List field, so a Unity clone gets a new
                // empty instance there.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string or ValueType: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map, depth));
                    return list;
            }
            if (!Serialized(v.GetType()) || depth > 7) return v;
            // The copy takes the value's runtime type; Unity's serializer goes by the declared
            // field type, so a derived instance in a base-class field comes back as the base
            // class.
            var copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
