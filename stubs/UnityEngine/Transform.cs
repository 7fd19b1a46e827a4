// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return p == null ? lp : p.TransformPoint(lp); }
            set { lp = p == null ? value : p.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return p == null ? lr : p.rotation * lr; }
            set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 x = lp + lr * Vector3.Scale(ls, v);
            return p == null ? x : p.TransformPoint(x);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 x = Quaternion.Inverse(lr) * ((p == null ? w : p.InverseTransformPoint(w)) - lp);
            return new Vector3(Div(x.x, ls.x), Div(x.y, ls.y), Div(x.z, ls.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.World ? v : TransformDirection(v); }
        public void Rotate(Vector3 euler) { lr = lr * Quaternion.Euler(euler); }

        public Transform parent { get { return p; } set { SetParent(value, true); } }
        public Transform root { get { return p == null ? this : p.root; } }
        public int childCount { get { return kids.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return kids[index]; }
        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == p) return;
            Vector3 wp = position, sc = lossyScale;
            Quaternion wr = rotation;
            if (p != null) p.kids.Remove(this);
            p = parent;
            if (p != null) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(sc.x, s.x), Div(sc.y, s.y), Div(sc.z, s.z));
            }
            Engine.Refresh(go);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform hit = null;
                foreach (Transform k in t.kids) if (k.go.name == part) { hit = k; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        /// <summary>
        /// Enumerates a copy of the children taken when the loop starts, unlike Unity, whose
        /// enumerator reads the live child list by index, so reparenting inside a foreach skips no
        /// child here.
        /// </summary>
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
    }
}
