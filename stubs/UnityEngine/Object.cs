// Stand-in for Unity's engine (UnityEngine): Object, with Unity's rule that a destroyed object
// compares equal to null, and Instantiate, Destroy, DontDestroyOnLoad and the Find calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal bool m_Destroyed;
        readonly int m_InstanceId = ++s_NextId;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_InstanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => m_InstanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => StandIn.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => StandIn.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            StandIn.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => StandIn.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For an object that is not a root, this moves its whole root hierarchy and logs
            // nothing, whereas Unity logs a warning that DontDestroyOnLoad only works for root
            // GameObjects.
            if (go) StandIn.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type) => StandIn.FindLive(type).ToArray();
    }
}
