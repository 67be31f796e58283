/*
 * Captures the player's saved state: its world position and, when a SpriteRenderer is present, its
 * sorting order as the layer; otherwise layer keeps the PlayerData default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    public class PlayerOperation : BaseInteractiveItemOperation
    {
        public Saga.PlayerData GetPlayerInfo()
        {
            Saga.PlayerData info = new Saga.PlayerData();
            info.position = this.transform.position;
            SpriteRenderer spr = GetComponent<SpriteRenderer>();
            if (null != spr)
            {
                info.layer = spr.sortingOrder;
            }
            return info;
        }
    }
}
