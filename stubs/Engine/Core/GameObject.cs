// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool activeSelf0 = true, asset;
        internal int scene;
        internal Transform tf;
        string _tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            _name = name ?? "";
            asset = Life.BuildingAsset > 0;
            tf = rect ? new RectTransform() : new Transform();
            Attach(tf);
            if (!asset) Life.Register(this, Life.ActiveSceneHandle);
        }
        internal void Attach(Component c) { c.go = this; comps.Add(c); }

        /// <summary>
        /// Any string is accepted here and null is stored as "Untagged", whereas Unity throws when
        /// a tag that is not defined in the tag manager is assigned.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => _tag == tag;
        public Transform transform => tf;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf0;
        public bool activeInHierarchy => !dead && !asset && activeSelf0 && (tf.parent0 == null || tf.parent0.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf0 || dead) return;
            bool before = activeInHierarchy;
            activeSelf0 = value;
            if (before != activeInHierarchy) Life.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (dead || type == null) return null;
            if (type == typeof(RectTransform)) UseRect();
            if (typeof(Transform).IsAssignableFrom(type)) return tf;
            var c = (Component)Loader.New(type);
            Attach(c);
            if (!asset) Life.Track(c);
            if (activeInHierarchy) Life.Sync(c);
            return c;
        }
        // Unity keeps the transform in the component list; a RectTransform replaces it (used by the view loader).
        internal void UseRect() { if (tf is RectTransform) return; var r = new RectTransform(); r.go = this; r.CopyFrom(tf); r.parent0 = tf.parent0; if (r.parent0 != null) r.parent0.kids[r.parent0.kids.IndexOf(tf)] = r; foreach (var k in tf.kids) k.parent0 = r; r.kids = tf.kids; comps[0] = r; tf.dead = true; tf = r; }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.dead) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.dead) return c; return null; }
        public T[] GetComponents<T>() => comps.Where(c => !c.dead).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(c => !c.dead && type.IsInstanceOfType(c)).ToArray();

        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy && !asset) yield break;
            if (!inactive && asset && !activeSelf0) yield break;
            yield return this;
            foreach (var k in tf.kids.ToArray()) foreach (var g in k.gameObject.Tree(inactive)) yield return g;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in Tree(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>()); }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        /// <summary>
        /// Every ancestor is searched whatever its active state, unlike Unity, whose parameterless
        /// GetComponentInParent skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.parent0) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        // Unity's SendMessage with DontRequireReceiver: every component's method of that name (animation events, physics messages).
        internal void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray()) if (!c.dead) Life.Call(c, methodName, value, true);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Life.LiveObjects().Where(g => g._tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>
        /// This stub always adds a BoxCollider and assigns no mesh or material, unlike Unity, which
        /// gives each primitive its built-in mesh, the default material and a collider that fits
        /// its shape (a SphereCollider for a sphere, a CapsuleCollider for a capsule).
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>();
            g.AddComponent<BoxCollider>();
            return g;
        }
    }

    public class Component : Object
    {
        private GameObject m_Go; internal GameObject go { get => m_Go; set => m_Go = value; }
        private bool m_Awoken, m_Live, m_Started;
        internal bool awoken { get => m_Awoken; set => m_Awoken = value; }
        internal bool live { get => m_Live; set => m_Live = value; }
        internal bool started { get => m_Started; set => m_Started = value; }
        public override string name { get => go != null ? go.name : _name; set { if (go != null) go.name = value; else _name = value; } }
        public GameObject gameObject => go;
        public Transform transform => go?.tf;
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(results);
        public Component[] GetComponentsInChildren(Type t) => go.GetComponentsInChildren(t);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        internal virtual bool On => true;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal override bool On => m_Enabled;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (go != null && go.activeInHierarchy && awoken) Life.Sync(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);
    }
}
