/*
 * Manages the single enemy target in the level editor, with templates loaded from
 * Resources/animator/enymy before the base Start runs. Unlike the player manager, cloning while a
 * target exists replaces it: the old object is destroyed and the new one takes its position.
 * CloneItem(EnemyData) rebuilds a saved enemy by name, then sets its position and scale.
 */
using DragonBones;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    public class TargetManager : BaseInteractiveItemManager<TargetOperation>
    {
        public static TargetOperation target = null;
        public static TargetManager instance;
        GameObject last;
        protected override void Start()
        {
            items = Resources.LoadAll<GameObject>("animator/enymy").ToList();
            base.Start();
            instance = this;
        }

        protected override GameObject Clone(GameObject clone ,Transform parent)
        {
            GameObject go = null;
            if (null == target)
            {
                go = base.Clone(clone, parent);
                target = go.GetComponent<TargetOperation>();
                last = go;
            }else if (null != last)
            {
                Vector3 pos =  last.transform.position;
                GameObject.Destroy(last);
                go = base.Clone(clone, parent);
                go.transform.position = pos;
                target = go.GetComponent<TargetOperation>();
                last = go;
            }

            return go;
        }

        public GameObject CloneItem(Saga.EnemyData enemy)
        {
            GameObject go = CloneItem(enemy.name);
            Debug.Log(enemy.name);
            go.transform.position = enemy.position;
            go.transform.localScale = enemy.scale;
            return go;
        }

        protected override void Release()
        {
            target = null;
            instance = null;
        }
    }
}
