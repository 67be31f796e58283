/*
 * Turns off the object holding its Animator when FinishHitEffect runs, ending the hit effect.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour {
    private Animator hitEffetAnimator;
    private void Start() {
        hitEffetAnimator = transform.GetComponent<Animator>();
    }
    private void FinishHitEffect() {
        hitEffetAnimator.gameObject.SetActive(false);
    }
}
