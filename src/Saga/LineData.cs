using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// One hint line: its points in world space and the position of its root.
    /// </summary>
    [Serializable]
    public class LineData
    {
        public Vector3 position;
        public List<Vector2> points = new List<Vector2>();
    }
}
