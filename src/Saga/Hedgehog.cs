/*
 * The player ball. Start caches the screen's world-space corners, and Update kills the ball once
 * it leaves that rectangle, unless it already died or the static win flag is set. Death shows an
 * effect and, if the level is still in play, moves to EndLosePause. Collisions tint it, give it a
 * bouncy material on springs and play a sound on enemies. When disabled, it saves a score of
 * int.MaxValue for a first-time level and reports stay time and first pass to analytics when
 * present.
 */
using UnityEngine;

namespace Saga
{
	public class Hedgehog : BaseActor
	{
		public GameStatus gameStatus;
		public LevelDataValue levelDataValue;
		/// <summary>
		/// Static, so shared by all instances; reset in Start and set true by Worker on a win,
		/// which stops off-screen deaths.
		/// </summary>
		public static bool win;
		private Vector2 RightTop;//右上顶峰
		private Vector2 LeftBottom;//左下底平面    //获取屏幕点坐标
		Transform trans;     //获取自身变换
		bool hasDead;
		public GameObject deathEffectPrefab;
		float startTime;
		float endTime;
		void Start()
		{
			startTime = Time.realtimeSinceStartup;
			GetComponent<CircleCollider2D>().sharedMaterial = null;
			trans = GetComponent<Transform>();
			win = false;
			hasDead = false;
			// Corners are read once, so later camera moves or screen resizes are not followed.
			RightTop = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			LeftBottom = Camera.main.ScreenToWorldPoint(Vector3.zero);

		}

		void Update()
		{
			if (trans.position.x > RightTop.x || trans.position.y > RightTop.y || trans.position.x < LeftBottom.x || trans.position.y < LeftBottom.y)
			{
				// hasDead makes the off-screen death fire only once.
				if (hasDead || win)
					return;

				hasDead = true;
				WorkerDie();
			}
		}


		void WorkerDie()
		{
			Debug.LogWarning("Worker Dead,  处理掉小球，处理方式 TODO");
			ShowDeath();

			if (gameStatus.gameState.Value == GameState.InLevel)
			{
				gameStatus.gameState.Value = GameState.EndLosePause;
			}

		}

		public void ShowDeath()
		{
			gameObject.SetActive(false);
			Instantiate(deathEffectPrefab, transform.position, Quaternion.identity);
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (collision.gameObject.name == "fire")
			{
				gameObject.GetComponent<SpriteRenderer>().color = Color.red;

				Destroy(collision.gameObject);

			}
			if (collision.gameObject.name == "electric")
			{
				gameObject.GetComponent<SpriteRenderer>().color = Color.blue;
				Destroy(collision.gameObject);
			}
			if (collision.gameObject.name == "spring")
			{
				// The jump material lasts only while touching; OnCollisionExit2D removes it on any
				// exit.
				GetComponent<CircleCollider2D>().sharedMaterial = Resources.Load("mat/Jump") as PhysicsMaterial2D;
			}
			if (collision.gameObject.tag == "Enemy")
			{
				if (gameStatus.gameState.Value == GameState.InLevel)
				{
					GetComponent<AudioSource>().Play();
				}
			}
		}

		private void OnCollisionExit2D(Collision2D collision)
		{
			GetComponent<CircleCollider2D>().sharedMaterial = null;
		}

		private void OnTriggerEnter2D(Collider2D collision)
		{
		}

		private void OnDisable()
		{
			endTime = Time.realtimeSinceStartup;
			// Runs on every disable, including the deactivation done by ShowDeath.
			if (DataManager.Instance.starStore.IsLevelFirstEnter(levelDataValue.prop.Value.levelID))
			{
				DataManager.Instance.starStore.SaveScore(levelDataValue.prop.Value.levelID, int.MaxValue);

				//首次通关埋点
				if(null != AnalyticSaga.Instance)
				{
					// Stay time is in real seconds since Start and is not affected by time scale.
					AnalyticSaga.Instance.NormalLevelFirstStayTime(levelDataValue.prop.Value.levelID, endTime - startTime);
					AnalyticSaga.Instance.FirstInLevelAndPass(levelDataValue.prop.Value.levelID);
				}			
			}

		}
	}
}
