// Stand-in for the Unity engine: the base Object (fake null, Destroy, Instantiate, Find), attributes and enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        // Private, like Unity's native fields, so reflection over a game script does not list them.
        private int m_Id = ++lastId; internal int id { get => m_Id; set => m_Id = value; }
        private bool m_Dead; internal bool dead { get => m_Dead; set => m_Dead = value; }
        private string m_Name = ""; internal string _name { get => m_Name; set => m_Name = value; }

        public virtual string name { get => _name; set => _name = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && dead;
        public override string ToString() => dead ? "null" : name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null, bn = b is null;
            if (an && bn) return true;
            if (bn) return a.dead;
            if (an) return b.dead;
            return a.id == b.id;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal static int NextId() => ++lastId;
        internal Object CloneAsset() { var c = (Object)MemberwiseClone(); c.id = ++lastId; c.dead = false; return c; }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!(obj is null) && !obj.dead) Life.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object's root is moved to the persistent scene here, whereas Unity applies
            // DontDestroyOnLoad only to root GameObjects or components on them.
            if (go != null) Life.SetScene(go.transform.root.gameObject, Life.DdolScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var g in Life.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                // When type is Object itself, only GameObjects are collected, whereas Unity's
                // FindObjectsOfType(typeof(Object)) also returns components and other loaded
                // objects.
                if (type.IsAssignableFrom(typeof(GameObject))) r.Add(g);
                else foreach (var c in g.comps) if (type.IsInstanceOfType(c) && !c.dead) r.Add(c);
            }
            return r.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public enum Space { Self }
    public enum PrimitiveType { Cube }
    public enum TouchPhase { Began, Ended, Canceled }
    public enum RuntimePlatform { IPhonePlayer, Android }
    public enum KeyCode { Return, Escape, Menu }
}
