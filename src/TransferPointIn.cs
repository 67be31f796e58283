/*
 * Teleporter entrance paired with the first TransferPointOut under the same parent that has a
 * matching tType. A collider tagged Player that enters the trigger is made kinematic and pulled to
 * this point while shrinking to zero over one second. It then moves to the exit in 0.3 s with its
 * velocities zeroed, and grows back to its original scale over one second before physics resumes.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class TransferPointIn : MonoBehaviour
{
    public TransferType tType;

    TransferPointOut outScript;

    private float scalePeriod = 1.0f;
    private float tranferPeriod = 0.3f;
    void Start()
    {
        // Passing true includes inactive children, so a disabled exit can still be found.
        TransferPointOut[] tScripts = transform.parent.GetComponentsInChildren<TransferPointOut>(true);

        foreach (var ts in tScripts)
        {
            if (ts.tType == tType)
            {
                outScript = ts;
                break;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            MovePlayer(other);
        }
    }



    void MovePlayer(Collider2D other)
    {
        Rigidbody2D playerRigid = other.GetComponent<Rigidbody2D>();
        playerRigid.isKinematic = true;

        Transform playerTrans = other.GetComponent<Transform>();
        Vector3 playerScale = playerTrans.localScale;

        Sequence sq = DOTween.Sequence();

        sq.Append(playerTrans.DOMove(transform.position, scalePeriod));
        sq.Insert(0, playerTrans.DOScale(Vector3.zero, scalePeriod));

        sq.Append(playerTrans.DOMove(outScript.transform.position, tranferPeriod).OnComplete(() =>
        {
            playerRigid.velocity = Vector2.zero;
            playerRigid.angularVelocity = 0;
        }));

        sq.Append(playerTrans.DOScale(playerScale, scalePeriod).OnComplete(() =>
         {
             playerRigid.isKinematic = false;
         }));
    }
}
