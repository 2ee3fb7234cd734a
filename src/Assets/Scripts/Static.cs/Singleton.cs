/*
 * Resolves Instance lazily with FindObjectOfType, on first access or in Awake. When no object of
 * type T exists, it logs a message and Instance stays null.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance; 
    protected Singleton() { }
    public static T Instance
    {
        get
        {
            if (instance == null)
                Initiate();
            return instance;
        }
    }

    protected virtual void Awake() 
    {
        Initiate();
    }

    static void Initiate()
    {
        instance = FindObjectOfType(typeof(T)) as T;
        if (instance == null)
            Debug.Log("Check singleton of " + typeof(T));
    }
}
