/*
 * Converts a target to and from Saga.EnemyData. GetEnemyData records position, scale, name and a
 * layer; SetInfo applies the scale, the position (as local position) and the layer back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering;

namespace com.solrilia.minigame.editor
{
    public class TargetOperation : BaseInteractiveItemOperation
    {
        public Saga.EnemyData GetEnemyData()
        {

            Saga.EnemyData info = new Saga.EnemyData();
            info.position = this.transform.position;
            info.scale = transform.localScale;
            info.name = gameObject.name;
            // Later sources win: a DragonBones armature's order overrides a SortingGroup's, which
            // overrides a SpriteRenderer's.
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            if (null != spr)
            {
                info.layer = spr.sortingOrder;
            }
            SortingGroup sg = GetComponent<SortingGroup>();
            if (null != sg)
            {
                info.layer = sg.sortingOrder;
            }
            DragonBones.UnityArmatureComponent uac = GetComponent<DragonBones.UnityArmatureComponent>();
            if (null != uac)
            {
                info.layer = uac.sortingOrder;
            }
            return info;
        }

        public void SetInfo(Saga.EnemyData info)
        {
            transform.localScale = info.scale;
            // The saved world position is applied as local position, which gives the same place
            // when the parent sits at the origin with unit scale and no rotation.
            transform.localPosition = info.position;
            SetLayer(info.layer);
        }
    }
}
