/*
 * Drives a level's target character through its phases: an optional walk-in, idle, a die animation
 * when hit, then an optional walk-out, after which the level is marked won. Init must run first,
 * since it supplies the level data and shared GameStatus that every later step reads. Each phase
 * goes through ChangeAnim, which shows only the child animation named for it and mirrors its
 * prefix into gameStatus.turnState. Timing comes from DOTween moves and UniRx timers bound to this
 * object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UniRx;
using DG.Tweening;

namespace Saga {
    public class DanceAlienWorker : BaseActor {
        private LevelData leveldata;
        private GameStatus gameStatus;
        private Animator beHitEffect;
        private AlienAnimControl[] anims;
        public SortingGroup sg;

        protected override void Awake() {
            base.Awake();
            // The true argument also collects inactive children, which matters because ChangeAnim
            // leaves all but one child inactive.
            anims = GetComponentsInChildren<AlienAnimControl>(true);
            if (GameManager.Instance != null) {
                beHitEffect = GameManager.Instance.transform.Find("BeHit").GetComponent<Animator>();
            }
        }

        /// <summary>
        /// Shows only the child whose object name equals animName, hides every other, and returns
        /// the shown child's play length, or 0 when no child matches. SetTurnState runs only on a
        /// match and needs gameStatus, so Init must have run.
        /// </summary>
        private float ChangeAnim(string animName, int playTimes = -1) {
            float totaltime = 0f;
            for (int i = 0; i < anims.Length; ++i) {
                var anim = anims[i];
                if (anim.name == animName) {
                    SetTurnState(animName);
                    anim.gameObject.SetActive(true);
                    anim.Play(playTimes);
                    totaltime = anim.totalTime;
                }
                else {
                    anim.gameObject.SetActive(false);
                }
            }
            return totaltime;
        }

        /// <summary>
        /// A name with none of the four prefixes leaves turnState unchanged.
        /// </summary>
        private void SetTurnState(string animName) {
            if (animName.StartsWith("anim_start_")) {
                gameStatus.turnState.Value = TurnState.start;
            }
            else if (animName.StartsWith("anim_idle_")) {
                gameStatus.turnState.Value = TurnState.idle;
            }
            else if (animName.StartsWith("anim_die_")) {
                gameStatus.turnState.Value = TurnState.die;
            }
            else if (animName.StartsWith("anim_end_")) {
                gameStatus.turnState.Value = TurnState.end;
            }
        }

        public void Init(LevelData aleveldata, GameStatus agameStatus) {
            this.leveldata = aleveldata;
            this.gameStatus = agameStatus;
            if (leveldata.target.layer > 0) {
                sg.sortingOrder = leveldata.target.layer;
            }
            var target = leveldata.target;
            if (string.IsNullOrEmpty(target.idle)) {
                target.idle = "000";
            }
            // The walk-in plays only on a first start, not on a restart; otherwise the character
            // starts idle in place.
            if (!string.IsNullOrEmpty(target.start) && !gameStatus.isRestart.Value) {
                ChangeAnim("anim_start_" + target.start);
                Vector3 originPos = transform.position;
                // Shifts the character left by startSpeed × startTime and tweens it back linearly
                // over startTime, so it enters at startSpeed; speed 2 and time 1.5 start it 3
                // units left.
                transform.position += target.startSpeed * Vector3.left * target.startTime;
                transform.DOMoveX(originPos.x, target.startTime).SetEase(Ease.Linear).OnComplete(()=> {
                    ChangeAnim("anim_idle_" + target.idle);
                });
            }
            else {
                ChangeAnim("anim_idle_" + target.idle);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            if (gameStatus == null || gameStatus.gameState.Value!=GameState.InLevel) {
                return;
            }
            if (collision.transform.name == "hedgehog" || (collision.transform.name.Contains("Liquid")&& leveldata.levelType == LevelType.Water)) {
                if(null != beHitEffect){
                    beHitEffect.gameObject.SetActive(true);
                    beHitEffect.transform.position = collision.contacts[0].point;
                }
                // Leaving InLevel first makes later collisions return at the guard above, so the
                // die sequence starts once.
                gameStatus.gameState.Value = GameState.EndWinShow;
                var target = leveldata.target;
                if (string.IsNullOrEmpty(target.die)) {
                    target.die = "001";
                }
                // The die animation plays once and its length delays the move-out; with no
                // matching child the delay is 0.
                var totaltime = ChangeAnim("anim_die_" + leveldata.target.die, 1);
                Observable.Timer(TimeSpan.FromSeconds(totaltime)).Subscribe(_ => {
                    MoveOut();
                }).AddTo(this);
            }
        }

        /// <summary>
        /// Moves right by endSpeed × endTime over endTime while the end animation plays, e.g. speed
        /// 3 and time 2 cover 6 units; with no end animation it finishes after 0.2 seconds.
        /// </summary>
        void MoveOut() {
            StartCoroutine(SavePicFunction());
            if (!string.IsNullOrEmpty(leveldata.target.end)) {
                ChangeAnim("anim_end_" + leveldata.target.end);
                transform.DOMoveX(transform.position.x + leveldata.target.endSpeed * leveldata.target.endTime, leveldata.target.endTime).SetEase(Ease.Linear);
                Observable.Timer(TimeSpan.FromSeconds(leveldata.target.endTime)).Subscribe(_ => {
                    AfterEndShow();
                }).AddTo(this);
            }
            else {
                Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(_ => {
                    AfterEndShow();
                }).AddTo(this);
            }
        }

        private void AfterEndShow() {
            Hedgehog.win = true;
            gameStatus.turnState.Value = TurnState.NotInTurn;
            WorkerDone();
        }

        void WorkerDone() {
            // Advances only from EndWinShow, so a state set elsewhere during the show is not
            // overwritten.
            if (gameStatus.gameState.Value == GameState.EndWinShow) {
                gameStatus.gameState.Value = GameState.EndWin;
            }
        }

        IEnumerator SavePicFunction() {
            // Waiting for the end of the frame lets the capture include the fully rendered frame;
            // the level ID gives each level its own file path.
            yield return new WaitForEndOfFrame();
            string filepath = Application.persistentDataPath + "/onMobileSavedScreen" + leveldata.levelID + ".png";
            Utility.SaveScreenShot(CameraManager.Instance.cam, filepath);
        }
    }
}
