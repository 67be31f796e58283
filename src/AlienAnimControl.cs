/*
 * Plays this object's animation through its DragonBones armature or Spine skeleton, and exposes
 * the play's length in totalTime for callers that time their next step on it.
 */
using DragonBones;
using Spine.Unity;
using UnityEngine;

public class AlienAnimControl : MonoBehaviour {
    private UnityArmatureComponent dragon;
    private SkeletonAnimation spine;
    private void Awake() {
        dragon = GetComponent<UnityArmatureComponent>();
        spine = GetComponent<SkeletonAnimation>();
    }
    public float totalTime { get; private set; }
    public void Play(int playTimes) {
        if (dragon != null) {
            // Plays the armature's current animation playTimes times and takes its total length.
            var state = dragon.animation.Play(dragon.animationName, playTimes);
            totalTime = state.totalTime;
        }
        if(spine != null) {
            // The Spine path plays nothing here and gets a fixed length, which also wins when both
            // components are present.
            totalTime = 2.3f;
        }
    }
}
