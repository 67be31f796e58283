/*
 * Relays a UI button click as a call to create with this component's id; nothing happens while
 * create is unset.
 */
using System;
using UnityEngine;
namespace com.solrilia.minigame.editor
{
    public class BtnOnClickDelegate : MonoBehaviour
    {
        public int id;
        public Action<int> create;

        void Start()
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                DoClick();
            });
        }

        void DoClick()
        {
           
            if (null != create)
                create(id);
        }
    }
}
