/*
 * Pools instances of a PoolableBase prefab through UniRx's ObjectPool, keeping them under one
 * parent Transform. Renting and returning both move the instance back under that parent, call its
 * own rent or return hook, and then switch its GameObject on or off. When no parent is given,
 * every pool of the same T shares one parent that is created on first use and survives scene
 * loads.
 */
using UnityEngine;
using UniRx.Toolkit;

public class ActorPooler<T> : ObjectPool<T> where T : PoolableBase
{
    private readonly T prefab;

    private readonly Transform hierarchyParent;
    /// <summary>
    /// This is static per closed generic type, so each T gets its own shared parent object.
    /// </summary>
    private static Transform _shareParent;
    private static Transform shareParent
    {
        get
        {
            if (_shareParent == null)
            {
                var parentObject = new GameObject("ActorPoolParent_" + typeof(T));
                Object.DontDestroyOnLoad(parentObject);

                _shareParent = parentObject.transform;
            }

            return _shareParent;
        }
    }

    public ActorPooler(T prefab, Transform hierachyParent)
    {
        this.prefab = prefab;
        if (hierachyParent == null)
        {
            hierarchyParent = shareParent;
        }
        else
        {
            this.hierarchyParent = hierachyParent;
        }
    }

    protected override T CreateInstance()
    {
        T instance = UnityEngine.Object.Instantiate(prefab);
        instance.transform.SetParent(hierarchyParent);
        return instance;
    }

    protected override void OnBeforeRent(T instance)
    {
        instance.transform.SetParent(hierarchyParent);
        instance.OnBeforeRent();
        instance.gameObject.SetActive(true);
    }

    protected override void OnBeforeReturn(T instance)
    {
        instance.transform.SetParent(hierarchyParent);
        instance.OnBeforeReturn();
        instance.gameObject.SetActive(false);
    }
}
