/*
 * Pools instances of any Component prefab through UniRx's ObjectPool. Instances go under a given
 * Transform or, when none is given, under a parent shared by every pool of the same T that
 * survives scene loads. Returned instances are switched off and moved back under that parent,
 * while renting keeps the base pool's behaviour.
 */
using UnityEngine;
using UniRx.Toolkit;

public class ObjectPooler<T> : ObjectPool<T> where T : Component
{
    private readonly T prefab;
    private readonly Transform hierarchyParent;
    private static Transform _shareParent;
    private static Transform shareParent
    {
        get
        {
            if (_shareParent == null)
            {
                var parentObject = new GameObject("PoolParent_" + typeof(T));
                Object.DontDestroyOnLoad(parentObject);
                
                _shareParent = parentObject.transform;
            }

            return _shareParent;
        }
    }

    public ObjectPooler(T prefab, Transform hierachyParent)
    {
        if (hierachyParent == null)
        {
            this.hierarchyParent = shareParent;
        }
        else
        {
            this.hierarchyParent = hierachyParent;
        }

        this.prefab = prefab;
    }



    protected override T CreateInstance()
    {
        T instance = UnityEngine.Object.Instantiate(prefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to the new
        // parent.
        instance.transform.SetParent(hierarchyParent, false);
        return instance;
    }


    protected override void OnBeforeReturn(T instance)
    {
        instance.gameObject.SetActive(false);
        instance.transform.SetParent(hierarchyParent, false);
    }
}
