// Part of the stand-in of Unity 4 (not Unity itself): Transform, positions and scales only (rotation is stored, not applied).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Here rotation is just localRotation; Unity's rotation is the world rotation, combining
        /// every parent's.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public Transform parent
        {
            get => _parent;
            set
            {
                var p = position;
                var s = lossyScale;
                SetParentRaw(value);
                position = p;
                localScale = Div(s, value == null ? Vector3.one : value.lossyScale);
                Host.RefreshTree(gameObject);
            }
        }

        internal void SetParentRaw(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Div(p - position, lossyScale);

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => FindChild(name);
        public Transform FindChild(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}
