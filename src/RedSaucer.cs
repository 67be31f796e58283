/*
 * When an object named "hedgehog" collides with this while the level is in progress, its death
 * effect plays and the game moves to EndLosePause.
 */
using UnityEngine;

public class RedSaucer : MonoBehaviour
{
    public GameStatus gameStatus;
    private void OnCollisionEnter2D(Collision2D other)
    {
        
        if (other.gameObject.name == "hedgehog")
        {
		
            PlayerDied(other.transform);
        }
    }

    void PlayerDied(Transform playerTransform)
    {
        if (gameStatus.gameState.Value == GameState.InLevel)
        {
            playerTransform.GetComponent<Saga.Hedgehog>().ShowDeath();
			 gameStatus.gameState.Value = GameState.EndLosePause;
        }
    }
}
