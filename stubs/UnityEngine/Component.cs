// Stand-in for Unity's engine (UnityEngine): Component, Behaviour and MonoBehaviour, with
// coroutines and Invoke run by the stand-in's frame loop (StandIn).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started, m_Live;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject?.name ?? ""; set { if (m_GameObject != null) m_GameObject.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        /// <summary>
        /// This compares the tag strings only, so a tag that is not defined just gives false here,
        /// whereas Unity logs an error that the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) StandIn.Refresh(m_GameObject, this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = StandIn.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return routine == null ? null : StandIn.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => StandIn.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => StandIn.StopCoroutines(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => StandIn.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => StandIn.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke(string methodName) => StandIn.CancelInvokes(this, methodName);
    }
}
