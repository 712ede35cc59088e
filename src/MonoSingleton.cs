/*
 * Generic base that keeps one static instance per subclass T. The instance getter finds a T in the
 * scene or creates a GameObject carrying one. Awake registers the first object to wake and calls
 * Init, and destroy or quit clears the static.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T  m_Instance = null;

    protected MonoSingleton() {}

    /// <summary>
    /// Returns the stored instance without searching or creating, so it may be null.
    /// </summary>
    public static T isInstance
    {
        get {return m_Instance; }
    }

    public static T instance
    {
        get
        {
            if( m_Instance == null )
            {
                m_Instance = FindObjectOfType( typeof(T) ) as T;
                if( m_Instance == null )
                {
                    m_Instance = new GameObject ("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
            }

            return m_Instance;
        }
    }

    private void Awake ()
    {
        if( m_Instance == null || m_Instance == this )
        {
            m_Instance = this as T;
            m_Instance.Init ();
        }
    }

    public virtual void Init ()
    {

    }

    void OnDestroy ()
    {
        m_Instance = null;
    }

    void OnApplicationQuit ()
    {
        m_Instance = null;
    }
}
