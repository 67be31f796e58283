/*
 * Base class for pooled actors. ActorPooler calls these hooks before renting an instance and
 * before returning it.
 */
using UnityEngine;

public abstract class PoolableBase : MonoBehaviour
{
    public abstract void OnBeforeRent();

    public abstract void OnBeforeReturn();
}
