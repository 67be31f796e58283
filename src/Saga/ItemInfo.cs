using System;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// A placed item as the editor saves it: prefab name, local layout and physics flag.
    /// </summary>
    [Serializable]
    public class ItemInfo
    {
        public ItemType type;
        public string itemName;
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public float angleZ;
        public bool isPhysical;
        public int sortInLayer;
    }
}
