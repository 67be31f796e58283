using System.Collections;
using Saga;
using UnityEngine;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    /// <summary>
    /// Marks the level editor scene (instance is null elsewhere) and shows messages to its user.
    /// Test play hands the layout to the level in levelDataValue; back from it, the layout is laid
    /// out again.
    /// </summary>
    public class LevelEditorManager : MonoBehaviour
    {
        public static LevelEditorManager instance;
        public Text hintText;
        public SceneControl sceneControl;
        public LevelDataValue levelDataValue;
        public GameEditorValue gameEditorStatus;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The first run stays empty. Back from a test play, the level is laid out a frame later,
        /// once the spawn managers' Start has filled their templates.
        /// </summary>
        private IEnumerator Start()
        {
            if (gameEditorStatus.prop.Value == GameEditorStatus.FirstRun)
            {
                yield break;
            }
            yield return null;
            LevelData level = levelDataValue.prop.Value;
            foreach (ItemInfo info in level.items)
            {
                GameObject go = ItemManger.instance.CloneItem(info.itemName) ?? ItemDragonBonesManager.instance.CloneItem(info.itemName);
                go.GetComponent<ItemOperation>().SetInfo(info);
            }
            TargetManager.instance.CloneItem(level.target);
            PlayerManager.instance.PlayerInit();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// The play button: the level being edited takes the items, target layout and ball placed
        /// here (its other fields stay), then opens in Game with the editor HUD.
        /// </summary>
        public void TestPlay()
        {
            LevelData level = levelDataValue.prop.Value;
            level.items.Clear();
            foreach (Transform manager in new[] { ItemManger.instance.transform, ItemDragonBonesManager.instance.transform })
            {
                foreach (Transform child in manager)
                {
                    level.items.Add(child.GetComponent<ItemOperation>().GetInfo());
                }
            }
            if (null != TargetManager.target)
            {
                EnemyData enemy = TargetManager.target.GetEnemyData();
                level.target.name = enemy.name;
                level.target.position = enemy.position;
                level.target.scale = enemy.scale;
                level.target.layer = enemy.layer;
            }
            level.player = null == PlayerManager.player ? null : PlayerManager.player.GetPlayerInfo();
            gameEditorStatus.prop.Value = GameEditorStatus.OldEdit;
            sceneControl.SwitchScene("Game", ViewType.DrawingGameEditor);
        }

        public void ShowHint(string message)
        {
            Debug.Log("[LevelEditor] " + message);
            if (hintText != null)
            {
                hintText.text = message;
            }
        }
    }
}
