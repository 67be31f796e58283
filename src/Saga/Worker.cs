/*
 * The level's target. Init stores the level and status, sets the turn to idle, finds the BeHit
 * animator and builds zero-scale victory armatures for the target and each item. When the
 * hedgehog, or a liquid in a water level, hits it during play, the game goes to EndWinShow. The
 * standby armatures are removed and hidden, and the victory armatures are shown and played.
 * Outside the editor it also marks the hedgehog's win, saves a screenshot, and after winWait
 * seconds destroys itself and advances the state to EndWin.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using System;

namespace Saga
{
	public class Worker : BaseActor
	{
		LevelData leveldata;
		GameStatus gameStatus;
		private Animator beHitEffect;
		private UnityArmatureComponent armatureComponentWin;
		private List<UnityArmatureComponent> armatureItemsWin = new List<UnityArmatureComponent>();
		private float winWait = 2f;

		/// <summary>
		/// Must run before any collision; until gameStatus is set, OnCollisionEnter2D returns
		/// early.
		/// </summary>
		public void Init (LevelData aleveldata, GameStatus agameStatus)
		{
			leveldata = aleveldata;
			gameStatus = agameStatus;
			gameStatus.turnState.Value = TurnState.idle;
			beHitEffect = GameManager.Instance.transform.Find ("BeHit").GetComponent<Animator> ();

			armatureComponentWin = UnityFactory.factory.BuildArmatureComponent ((leveldata.target.name + "-Victory"));
			armatureComponentWin.transform.localScale = Vector3.zero;
			armatureComponentWin.transform.localPosition = leveldata.target.position;
			armatureComponentWin.sortingOrder = leveldata.target.layer;
			for (int i = 0, len = leveldata.items.Count; i < len; i++) {
				UnityArmatureComponent armatureItemWin = UnityFactory.factory.BuildArmatureComponent ((leveldata.items [i].itemName + "-Victory"));
				// Items without a victory armature are skipped, so armatureItemsWin can be shorter
				// than items.
				if (null == armatureItemWin) {
					continue;
				}
				armatureItemWin.transform.localPosition = leveldata.items [i].position;
				armatureItemWin.sortingOrder = leveldata.items [i].sortInLayer;
				armatureItemWin.transform.localScale = Vector3.zero;
				armatureItemsWin.Add (armatureItemWin);
			}

		}

		private void OnCollisionEnter2D (Collision2D collision)
		{
			if (null == gameStatus || gameStatus.gameState.Value != GameState.InLevel)
				return;

			if (collision.transform.name == "hedgehog" || (collision.transform.name.Contains ("Liquid") && leveldata.levelType == LevelType.Water)) {
				beHitEffect.gameObject.SetActive (true);
				// The hit effect is placed at the first contact point.
				beHitEffect.transform.position = collision.contacts [0].point;
				// Setting this early makes later collisions fail the check at the top, so the win
				// sequence runs once.
				gameStatus.gameState.Value = GameState.EndWinShow;


				UnityFactory.factory.RemoveDragonBonesData ((leveldata.target.name + "-Standby"), true);
				UnityFactory.factory.RemoveTextureAtlasData ((leveldata.target.name + "-Standby"), true);
				// The standby object is hidden by scaling it to zero rather than deactivating it.
				GameObject.Find (leveldata.target.name + "-Standby").transform.localScale = Vector3.zero;
				armatureComponentWin.transform.localScale = new Vector3 (leveldata.target.scale.x, leveldata.target.scale.y, 1);
				// An empty name plays the armature's default animation, twice.
				armatureComponentWin.animation.Play (string.Empty, 2);

				for (int i = 0, len = leveldata.items.Count; i < len; i++) {
					UnityFactory.factory.RemoveDragonBonesData ((leveldata.items [i].itemName + "-Standby"), true);
					UnityFactory.factory.RemoveTextureAtlasData ((leveldata.items [i].itemName + "-Standby"), true);
					// Every standby of that name, so items sharing a name are all hidden.
					foreach (UnityArmatureComponent itemStandby in FindObjectsOfType<UnityArmatureComponent> ()) {
						if (itemStandby.name == leveldata.items [i].itemName + "-Standby") {
							itemStandby.transform.localScale = Vector3.zero;
						}
					}
				}

				foreach (UnityArmatureComponent armatureItem in armatureItemsWin) {
					armatureItem.transform.localScale = Vector3.one;
					armatureItem.animation.Play (string.Empty, 2);
				}

				//关卡编辑器中不要做存储图片的操作
				if (null == EditorRoot.Instance) {
					// Stops the hedgehog's off-screen check from killing it during the win show.
					Hedgehog.win = true; 
					StartCoroutine (SavePicFunction ());
					StartCoroutine (WaitDo (winWait, WorkerDone));
				}
			}
		}

		IEnumerator WaitDo (float time, Action func)
		{
			yield return new WaitForSeconds (time);
			if (null != func) {
				func ();
			}
		}

		private void WorkerDone ()
		{
			// Destroy is deferred to the end of the frame, so the lines below still run.
			Destroy (this.gameObject);

			// Only advances from EndWinShow; any other state set in the meantime is kept.
			if (gameStatus.gameState.Value == GameState.EndWinShow) {
				gameStatus.gameState.Value = GameState.EndWin;
			}

			Debug.Log ("workDone " + gameStatus.gameState.Value);
		}


		IEnumerator SavePicFunction ()
		{
			// Waiting for the end of the frame lets the capture include the fully rendered frame.
			yield return new WaitForEndOfFrame ();
			// One file name per level ID under persistentDataPath.
			string filepath = Application.persistentDataPath + "/onMobileSavedScreen" + leveldata.levelID + ".png";
			Utility.SaveScreenShot (CameraManager.Instance.cam, filepath);

		}
	}
}
