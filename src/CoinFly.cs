/*
 * Moves a coin along a curved path to a target position, as a coroutine that ends when the
 * half-second tween completes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CoinFly : MonoBehaviour
{
    public IEnumerator FlyOutCoroutine(Vector3 targetPos) {
        Vector3 startPos = transform.position;
        Vector3 dir = targetPos - startPos;
        Vector3 normal = NormalVec(dir);


        // The two middle points are pushed sideways so the path bows, e.g. start (0,0) to target
        // (3,0) gives (0,0),(1,1),(2,1),(3,0).
        Vector3[] path = new Vector3[] {
            startPos,
            Vector3.Lerp(startPos, targetPos, 1f/3f ) + normal,
            Vector3.Lerp(startPos, targetPos, 2f/3f ) + normal ,
            targetPos
        };


        for(int i = 0; i < path.Length; i++) {
            path[i].z = transform.position.z;
        }

        yield return transform.DOPath(path, 0.5f, PathType.CatmullRom, PathMode.Sidescroller2D, 5).SetEase(Ease.InSine).WaitForCompletion();
    }

    private Vector3 NormalVec(Vector3 input) {
        // This rotates the direction a quarter turn in the XY plane, so (x,y) becomes (-y,x); a
        // zero direction gives a zero offset and a straight path.
        return Vector3.Cross(Vector3.forward, input.normalized);
    }
}
