// Stand-in for the Unity engine: Transform hierarchy (local/world position, rotation, scale) and RectTransform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent0;
        internal List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = new Vector3(1, 1, 1);
        internal Quaternion lr = new Quaternion(0, 0, 0, 1);
        internal Transform() { }

        internal virtual void CopyFrom(Transform t) { lp = t.lp; lr = t.lr; ls = t.ls; }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parent0 == null ? lp : parent0.TransformPoint(lp);
            set => lp = parent0 == null ? value : parent0.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent0 == null ? lr : parent0.rotation * lr;
            set => lr = parent0 == null ? value : Quaternion.Inverse(parent0.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent0 == null ? ls : Mul(parent0.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Mul(ls, p); return parent0 == null ? v : parent0.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 p) { var v = parent0 == null ? p : parent0.InverseTransformPoint(p); return Div(Quaternion.Inverse(lr) * (v - lp), ls); }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = lr * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp); }

        public Transform parent { get => parent0; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parent0 != null) t = t.parent0; return t; } }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent0 || dead) return;
            for (var a = p; a != null; a = a.parent0) if (a == this) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            bool before = go.activeInHierarchy;
            parent0?.kids.Remove(this);
            parent0 = p;
            p?.kids.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? wsc : Div(wsc, p.lossyScale); }
            if (p != null && !go.asset) Life.SetScene(go, p.go.scene);
            if (before != go.activeInHierarchy) Life.Refresh(go);
        }
        /// <summary>
        /// A root transform keeps its place in this stub, whereas Unity reorders it among the
        /// scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index) { if (parent0 == null) return; var k = parent0.kids; k.Remove(this); k.Insert(System.Math.Clamp(index, 0, k.Count), this); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.kids.FirstOrDefault(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100, 100), aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f);
        internal RectTransform() { }
        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { size = r.size; aMin = r.aMin; aMax = r.aMax; piv = r.piv; }
        }
        /// <summary>
        /// Here this is just the local x and y, and anchors play no part, whereas Unity measures
        /// anchoredPosition from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        /// <summary>
        /// Built only from the stored size and pivot, with anchors and the parent ignored: the
        /// default 100 by 100 with pivot 0.5 gives x -50, y -50, 100 by 100.
        /// </summary>
        public Rect rect => new Rect(-piv.x * size.x, -piv.y * size.y, size.x, size.y);
    }
}
