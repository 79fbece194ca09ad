/*
 * Generic per-type singleton base: instance returns the cached object or finds one in the scene,
 * and OnEnable makes the most recently enabled object the instance. Subclasses overriding OnEnable
 * must call the base version to register.
 */
using UnityEngine;

using System;

[Serializable]
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    internal static T s_Instance;

    public static T instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = GameObject.FindObjectOfType<T>();
            }

            return s_Instance;
        }
    }

    protected virtual void OnEnable()
    {
        s_Instance = this as T;
    }
}
