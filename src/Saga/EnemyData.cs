using System;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// The target: prefab name, layout and, for a dancing target, its animation names (the part
    /// after "anim_idle_" etc.) and the walk in and out.
    /// </summary>
    [Serializable]
    public class EnemyData
    {
        public string name;
        public Vector3 position;
        public Vector3 scale = Vector3.one;
        public int layer;
        public string idle;
        public string start;
        public string die;
        public string end;
        public float startSpeed;
        public float startTime;
        public float endSpeed;
        public float endTime;
    }
}
