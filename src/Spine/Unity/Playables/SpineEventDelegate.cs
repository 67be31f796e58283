/*
 * Delegate type for handlers that receive a single Spine.Event.
 */
namespace Spine.Unity.Playables
{
    public delegate void SpineEventDelegate(Spine.Event e);
}
