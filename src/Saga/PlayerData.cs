using System;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// The ball's start: world position and sorting order.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public Vector3 position;
        public int layer;
    }
}
