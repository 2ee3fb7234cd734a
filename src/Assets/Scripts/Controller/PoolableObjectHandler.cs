/*
 * Lets a pooled object report its pool type, chosen in the Inspector, through the IPoolableObject
 * interface.
 */
using UnityEngine;

public class PoolableObjectHandler : MonoBehaviour, IPoolableObject
{
    public Enums.ObjectPoolType objectPoolType;

    public Enums.ObjectPoolType ObjectPoolType => objectPoolType;

    public void Initialize()
    {
    }

    public void Launch()
    {
    }

    public void Reset()
    {
    }
}
