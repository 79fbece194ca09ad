using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Generic component pool that is also a scene singleton, so there is one pool per component type.
/// Idle objects are kept inactive and parented under this transform.
/// </summary>
[Serializable]
public class Pool<T> : Singleton<Pool<T>> where T : Component {

    [Serializable]
    class Objects : Stack<T> { }

    public int preload;

    [SerializeField]
    private T m_Object;
    private Transform m_Transform;
    private Objects m_Pool = new Objects();

    /// <summary>
    /// Fills the pool up front so the first New() calls need not instantiate. A preload of zero or
    /// less creates nothing.
    /// </summary>
    void Awake() {

        m_Transform = GetComponent<Transform>();

        for (int i = 0; i < preload; i++) {

            T obj = Instantiate(m_Object);
            obj.gameObject.SetActive(false);
            obj.transform.parent = m_Transform;

            m_Pool.Push(obj);
        }
    }

    /// <summary>
    /// Reuses the most recently stored object (the stack is LIFO), skipping stored objects destroyed
    /// since. When none is left it instantiates a new one, so the pool grows on demand and never
    /// refuses a request.
    /// </summary>
    public T New() {

        T obj = null;

        while (!obj && m_Pool.Count > 0) {
            obj = m_Pool.Pop();
        }
        if (!obj) {
            obj = Instantiate(m_Object);
        }

        if (obj) {
            obj.transform.parent = m_Transform;
            obj.gameObject.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// Deactivates the object and returns it to the pool. It stays parented where it is; New()
    /// re-parents it. Null or destroyed objects are ignored.
    /// </summary>
    public void Store(T obj) {

        if (obj) {
            obj.gameObject.SetActive(false);
            m_Pool.Push(obj);
        }
    }
}
