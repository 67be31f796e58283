using UnityEngine;

namespace Saga
{
    /// <summary>
    /// Base of the level's actors: the ball and the targets.
    /// </summary>
    public class BaseActor : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
