// The start program's part (the editor's): the LevelEditor scene as Unity's scene file holds it: the
// editor root, the spawn managers with their button rows, the mass box and the test-play button.
using System.Collections.Generic;
using System.Reflection;
using com.solrilia.minigame.editor;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class EditorScene
    {
        public static void Build()
        {
            Ui.Basics();
            Ui.Wire(new GameObject("EditorRoot").AddComponent<EditorRoot>().gameObject);

            var view = new GameObject("LevelEditorView", typeof(RectTransform));
            view.AddComponent<Canvas>();
            view.AddComponent<LevelEditorView>();
            var manager = view.AddComponent<LevelEditorManager>();
            Ui.Wire(view);

            var db = Manager<ItemDragonBonesManager>(view);
            var items = Manager<ItemManger>(view);
            typeof(ItemManger).GetField("itemdbManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(items, db);
            Manager<TargetManager>(view);
            Manager<PlayerManager>(view).items = new List<GameObject> { Resources.Load<GameObject>("perfabs/hedgehog") };

            // The mass box: its own button applies the typed mass, the SaveBtn child writes the CSV.
            var mass = Assets.Child(view, "MassConfig", typeof(InputField), typeof(Button), typeof(MassConfig));
            Ui.Btn(mass, "SaveBtn");

            Ui.Btn(view, "playButton", manager.TestPlay);
        }

        /// <summary>A spawn manager in the world (clones go under it) with its button row on the canvas.</summary>
        static T Manager<T>(GameObject view) where T : MonoBehaviour
        {
            var m = new GameObject(typeof(T).Name).AddComponent<T>();
            var f = typeof(T);
            var row = Assets.Child(view, typeof(T).Name + "Buttons").transform;
            f.GetField("btnsNodetnNode").SetValue(m, row);
            f.GetField("btnPrefab").SetValue(m, Prefabs.editorButton);
            f.GetField("items").SetValue(m, new List<GameObject>());
            return m;
        }
    }
}
