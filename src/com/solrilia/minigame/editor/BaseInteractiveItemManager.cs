/*
 * Drives an editor palette. A manager builds one UI button per prefab in items, and clicking a
 * button clones that prefab under the manager, adds an operation component of type T and a
 * collider when they are missing, and selects the clone. Selection lives in static state on the
 * BaseInteractiveItemManager<BaseInteractiveItemOperation> closed type, so all managers and all
 * placed items share one current selection and one onSelect callback. BaseInteractiveItemOperation
 * is the component on placed objects: a click selects it, a drag moves it to the mouse at z = 0,
 * and a right click while hovered destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace com.solrilia.minigame.editor
{
    public abstract class BaseInteractiveItemManager<T> : MonoBehaviour where T : BaseInteractiveItemOperation
    {
        [HideInInspector]
        public static BaseInteractiveItemOperation mCurrentSelect;
        public List<GameObject> items;
        static Action<BaseInteractiveItemOperation> mOnSelect;
        /// <summary>
        /// Kept on the closed BaseInteractiveItemOperation type, like mCurrentSelect, so a listener
        /// added through any manager type hears every selection.
        /// </summary>
        public static Action<BaseInteractiveItemOperation> onSelect
        {
            get { return BaseInteractiveItemManager<BaseInteractiveItemOperation>.mOnSelect; }
            set { BaseInteractiveItemManager<BaseInteractiveItemOperation>.mOnSelect = value; }
        }
        public Transform btnsNodetnNode;
        public GameObject btnPrefab;
        private UnityEngine.UI.Button[] btns;


        //克隆出来的时候 给对象取一个新名字来区分，而这个字典就用于存储原始名字
        Dictionary<string, GameObject> s_items = new Dictionary<string, GameObject>();
        private void OnDestroy()
        {
            // Clearing the shared callback drops every listener, not only those added through this
            // manager; Release then lets the subclass clear its own static instance.
            onSelect = null;
            Release();
        }

        protected abstract void Release();

        protected virtual void Start()
        {
            // Removes null prefabs in place, with i-- revisiting the shifted index, and registers
            // each item by name. A name already present keeps its first GameObject, so duplicate
            // names always clone the earlier prefab.
            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                if (null == items[i])
                {
                    items.RemoveAt(i--);
                    imax = items.Count;
                }
                foreach (var item in items)
                {
                    if (null != item && !s_items.ContainsKey(item.name))
                    {
                        s_items.Add(item.name, item);
                    }
                }
            }


            // Buttons are sized after nulls are removed, so btns[i] lines up with items[i] in both
            // of the following loops.
            btns = new UnityEngine.UI.Button[items.Count];
            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                GameObject btnObj = GameObject.Instantiate(btnPrefab);
                btns[i] = btnObj.GetComponent<UnityEngine.UI.Button>();
                btnObj.transform.SetParent(btnsNodetnNode);
                RectTransform rect = btnObj.GetComponent<RectTransform>();
                if (null != rect)
                {
                    rect.localScale = Vector3.one;
                    rect.localPosition = Vector3.zero;
                }
                // Copied to a local so each click handler keeps its own prefab name; capturing i
                // instead would give every handler the loop's final value.
                var name = items[i].name;
                btns[i].onClick.AddListener(() =>
                {
                    CloneItem(name);
                });
            }

            for (int i = 0, imax = items.Count; i < imax; i++)
            {
                // The button shows the first SpriteRenderer found in the prefab, with its tint; a
                // prefab without one gets a plain black button. The label shows the prefab name
                // when the button has a Text child.
                var sprite = items[i].GetComponentInChildren<SpriteRenderer>();
                if (null != sprite)
                {
                    btns[i].transform.GetComponent<UnityEngine.UI.Image>().sprite = sprite.sprite;
                    btns[i].transform.GetComponent<UnityEngine.UI.Image>().color = sprite.color;
                }
                else
                {
                    btns[i].transform.GetComponent<UnityEngine.UI.Image>().color = Color.black;
                }
                var text = btns[i].transform.GetComponentInChildren<UnityEngine.UI.Text>();
                if (null != text)
                {
                    text.text = items[i].name;
                }
            }
        }

        /// <summary>
        /// 根据名字实例化克隆出一个场景对象来 这个对象可以被选中移动、可选择贴图等
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public virtual GameObject CloneItem(string itemName)
        {
            // An unknown name returns null without cloning anything.
            if (!s_items.ContainsKey(itemName))
            {
                return null;
            }
            return Clone(s_items[itemName], transform);
        }

        protected virtual GameObject Clone(GameObject go, Transform parent)
        {
            var node = GameObject.Instantiate(go, parent);
            // Restores the prefab's name, which Instantiate would otherwise suffix with "(Clone)",
            // so the clone's name matches its s_items key.
            node.name = go.name;
            node.transform.localScale = Vector3.one;
            node.gameObject.SetActive(true);

            // An operation component already on the prefab is kept; only prefabs without one get a
            // new T.
            var item = node.GetComponent<BaseInteractiveItemOperation>();
            if (null == item)
            {
                item = node.AddComponent<T>();
            }

            var col = node.GetComponentInChildren<Collider2D>();
            // Unity's OnMouse callbacks on the operation need a collider, so a BoxCollider2D is
            // added to the root when the clone has no 2D collider anywhere.
            if (null == col)
            {
                col = node.AddComponent<BoxCollider2D>();
            }
            if (null != item)
            {
                MSelectItem(item);
            }
            SpriteRenderer sp = node.GetComponentInChildren<SpriteRenderer>();
            if (null != sp)
            {
                // The clone's first SpriteRenderer gets sorting order 3 until SetLayer changes it.
                sp.sortingOrder = 3;
            }
            return node;
        }

        static void MSelectItem(BaseInteractiveItemOperation item)
        {
            // A null item clears the selection without invoking onSelect.
            if (null == item)
            {
                BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect = null;
                return;
            }
            BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect = item;
            if (null != onSelect)
            {
                onSelect(item);
            }
        }
        //根据场景中的对象来设置选择的场景对象
        public static void SelectItem(BaseInteractiveItemOperation item)
        {
            MSelectItem(item);
        }

        protected virtual void Update()
        {
        }
    }

    public abstract class BaseInteractiveItemOperation : MonoBehaviour
    {

        [HideInInspector]
        public Saga.ItemType id;
        protected BaseInteractiveItemOperation()
        {
        }
        private Camera cam;
        void Start()
        {
            

            var rig2d = GetComponent<Rigidbody2D>();
            if (null != rig2d)
            {
                // A static body keeps physics from moving the item while it is being placed.
                rig2d.bodyType = RigidbodyType2D.Static;
            }
            var massConfig = GameObject.FindObjectOfType<MassConfig>();
            if (null != massConfig)
            {
                massConfig.UpdateMassTextItem(this.gameObject);
            }
            // Cached here for OnMouseDrag, so dragging relies on Start having found a main camera.
            if (cam == null)
            {
                cam = Camera.main;
            }

        }
        public void SetLayer(int sort)
        {
            // Applies the same order to the SortingGroup, the first SpriteRenderer and the first
            // DragonBones armature, skipping any that are missing.
            UnityEngine.Rendering.SortingGroup sortGroup = GetComponent<UnityEngine.Rendering.SortingGroup>();
            if (sortGroup != null)
            {
                sortGroup.sortingOrder = sort;
            }
            var sp = GetComponentInChildren<SpriteRenderer>();
            if (null != sp)
            {
                sp.sortingOrder = sort;
            }

            var db = GetComponentInChildren<DragonBones.UnityArmatureComponent>();
            if (null != db)
            {
                db.sortingOrder = sort;
            }
        }

        public virtual void OnMouseEnter()
        {
        }
        public virtual void OnMouseOver()
        {
            // Pressing the right mouse button while the pointer is over the collider destroys the
            // whole item.
            if (Input.GetMouseButtonDown(1))
            {
                Destroy(this.gameObject);
            }
        }
        //这个方法由物体 自身 对应的 MonoBehaviour 类中实现
        public virtual void OnMouseDown()
        {
            BaseInteractiveItemManager<BaseInteractiveItemOperation>.SelectItem(this);
            // Needs a MassConfig in the scene; the selection has already been made before this
            // lookup.
            var mass = GameObject.FindObjectOfType<MassConfig>();
            mass.UpdateMassTextItem(this.gameObject);

        }
        //用于鼠标设置物体的位置 QueryCamera
        public virtual void OnMouseDrag()
        {
            // Converts the screen point to a world point with the cached camera, then forces z to
            // 0 so the item stays on the 2D plane. Example: a mouse point that maps to (2.5, -1,
            // -10) moves the item to (2.5, -1, 0).
            Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(mousePos.x, mousePos.y, 0);
            BaseInteractiveItemManager<BaseInteractiveItemOperation>.SelectItem(this);
        }
        public virtual void OnMouseExit()
        {

        }
    }
}
