// The start program's part (the editor's): the Game scene as Unity's scene file holds it: the level
// root, the drawing tool and its pointer, the pencil, the hint tools, the skins and the in-level views.
using DG.Tweening;
using Saga.draw;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Builds the Game scene's objects in code. The wiring fills unset serialized fields, and the
    /// prefabs, sprites, arrays and cross references are set by hand around it.
    /// </summary>
    public static class GameScene
    {
        public static void Build()
        {
            Ui.Basics();
            // The single shared shop asset; the ink skin and the background skin each take their
            // part of it.
            var shops = Assets.Get<ShopCfgManager>();

            var root = new GameObject("GameManager");
            Ui.Wire(root.AddComponent<GameManager>().gameObject);
            var hit = Assets.Child(root, "BeHit", typeof(Animator), typeof(HitEffect));
            // The hit clip's last frame calls FinishHitEffect (its animation event).
            hit.GetComponent<Animator>().clip = new AnimationClip { events = new[] { new AnimationEvent { time = 0.5f, functionName = "FinishHitEffect" } } };
            // The hit effect waits inactive until something turns it on.
            hit.SetActive(false);

            var drawing = new GameObject("DrawingSprite");
            var ds = drawing.AddComponent<DrawingSprite>();
            // The prefabs are set before wiring, since wiring fills only fields that are still
            // unset.
            ds.path = Prefabs.line;
            ds.massCenter = Prefabs.massCenter;
            drawing.AddComponent<SkinInkChange>().cfgDic = shops.GetShopByType(ShopType.Ink);
            Ui.Wire(drawing);

            var pointer = new GameObject("MousePointer");
            // The pointer's collider is a trigger, so a "collide" command involving the pointer
            // sends a trigger, not a collision.
            pointer.AddComponent<CircleCollider2D>().isTrigger = true;
            pointer.AddComponent<LineRenderer>();

            // The pencil rides on the pointer, scaled up against the pointer's drawing scale (0.05).
            var pencil = Assets.Child(pointer, "Pencil");
            // 20 times the pointer's 0.05 gives the pencil a world scale of 1.
            pencil.transform.localScale = Vector3.one * 20;
            pencil.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("Pen1");
            Ui.Wire(pencil.AddComponent<Pencil>().gameObject);
            // Added after the pencil is wired, so its layer values are the ones set here.
            var pencilLayer = pencil.AddComponent<com.solrilia.minigame.editor.LayerSetting>();
            pencilLayer.isUI = false;
            pencilLayer.order = 50;

            var hints = new GameObject("HintTools").AddComponent<HintTools>();
            hints.linePrefab = Prefabs.hintLine;
            // The finger is set before wiring, so wiring leaves it in place, and it starts hidden.
            hints.spriteFinger = Assets.Child(hints.gameObject, "finger", typeof(SpriteRenderer));
            hints.spriteFinger.GetComponent<SpriteRenderer>().sprite = Assets.Sprite("finger");
            hints.spriteFinger.SetActive(false);
            Ui.Wire(hints.gameObject);

            var back = new GameObject("BackgroundCanvas", typeof(RectTransform));
            back.AddComponent<Canvas>();
            var bg = Assets.Child(back, "background", typeof(Image));
            bg.AddComponent<SkinBackGroundChange>().cfgDic = shops.GetShopByType(ShopType.BackGround);
            Scenery(back);

            Hud();
            // The lambda stores the two made buttons into the pause view's own fields.
            Ui.SoundView<PauseView>(ViewType.PauseView, "music_btn", "sound_btn", (p, music, sound) => (p.music_btn, p.sound_btn) = (music, sound));
            Victory();
            var editorHud = Ui.View("DrawingGameEditor", ViewType.DrawingGameEditor, false);
            Ui.Wire(editorHud.AddComponent<DrawingGameEditor>().gameObject);
            MenuScene.Popups();
            Ui.CoinView();
        }

        /// <summary>
        /// The 2D scenery over the background: scaled to the canvas's pixels, ordered by height; the
        /// bird keeps its order as it moves.
        /// </summary>
        static void Scenery(GameObject back)
        {
            // A camera-space canvas's scale, as Unity sets it: the camera's 10 units over the screen's height.
            back.transform.localScale = Vector3.one * 10f / Screen.height;
            var layer = new GameObject("Scenery");
            // The layer gets the background canvas's CanvasScaler as its reference. The canvas
            // scale set just above is 10/1920, about 0.0052, on a 1920-pixel-high screen.
            layer.AddComponent<Native2DLayerScaler>().referenceCanvas = back.AddComponent<CanvasScaler>();
            layer.AddComponent<StaticSortOrder>();
            // Both parts stand at x = -4, the tree at y = -5 and the bird at y = 5.
            foreach (var (name, y) in new[] { ("tree", -5f), ("bird", 5f) })
            {
                var part = Assets.Child(layer, name, typeof(SpriteRenderer));
                part.GetComponent<SpriteRenderer>().sprite = Assets.Sprite(name);
                part.transform.localPosition = new Vector3(-4, y, 0);
            }
            var bird = layer.transform.Find("bird");
            // Only the bird gets a dynamic order, with its own sprite and its own transform as the
            // foot point.
            var sort = bird.gameObject.AddComponent<DynamicSortOrder>();
            sort.sp = bird.GetComponent<SpriteRenderer>();
            sort.footPt = bird;
        }

        static void Hud()
        {
            var hud = Ui.View("DrawingGame", ViewType.DrawingGame, true);
            var game = hud.AddComponent<DrawingGame>();
            // Ui.Many makes the three star images the HUD shows.
            game.stars = Ui.Many<Image>(hud, "star", 3);
            game.inkRange = Assets.Child(hud, "inkRange").AddComponent<Image>();
            // The Filled type makes fillAmount take effect, and the snapshot prints it as "fill"
            // when below 1.
            game.inkRange.type = Image.Type.Filled;
            game.hint_btn = Ui.Btn(hud, "hint_btn");
            var jump = Assets.Child(hud, "hintJumpIn").AddComponent<HintJumpIn>();
            jump.durationTime = 3;
            Ui.Wire(jump.gameObject);
            game.hintJumpIn = jump.gameObject;
            // Hidden only after wiring, so its fields are already filled.
            Ui.Hide(jump);

            // The hint button's states: child images for video and gold, and the cost that fades.
            var status = hud.AddComponent<HintShowStatus>();
            status.hint_btn = game.hint_btn;
            status.hintButtonImage = new[]
            {
                Assets.Child(game.hint_btn.gameObject, "videoIcon").AddComponent<Image>(),
                Assets.Child(game.hint_btn.gameObject, "goldIcon").AddComponent<Image>(),
            };
            foreach (var icon in status.hintButtonImage)
            {
                // Each icon's sprite is named after its object, videoIcon or goldIcon.
                icon.sprite = Assets.Sprite(icon.name);
            }
            status.subGoldText = Ui.Label(game.hint_btn.gameObject, "subGoldText");

            var finger = hud.AddComponent<Finger>();
            finger.hintButton = game.hint_btn;
            finger.finger = Assets.Child(hud, "finger", typeof(Image));
            finger.finger.GetComponent<Image>().sprite = Assets.Sprite("finger");
            // The finger waits 5 s, then moves 4 times, 0.5 s each, toward an offset of 40,-40.
            finger.delayTime = 5;
            finger.moveDuration = 0.5f;
            finger.moveTimes = 4;
            finger.targetposition = new Vector2(40, -40);
            finger.easeMode = Ease.InOutSine;
            Ui.Wire(hud);
            // The finger is hidden after Ui.Wire(hud), which comes just before.
            finger.finger.SetActive(false);
        }

        static void Victory()
        {
            var view = Ui.View("VictoryView", ViewType.VictoryView, false);
            var win = view.AddComponent<VictoryView>();
            win.stars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                win.stars[i] = Assets.Child(view, "star" + (i + 1), typeof(Image), typeof(DOTweenAnimation));
                win.stars[i].GetComponent<Image>().sprite = Assets.Sprite("fullStar");
                // The three star objects start inactive.
                win.stars[i].SetActive(false);
            }
            win.words = Assets.Child(view, "words").AddComponent<VictoryWords>();
            win.words.words = new GameObject[3];
            string[] said = { "Good", "Great", "Perfect" };
            for (int i = 0; i < 3; i++)
            {
                // Objects are named good, great and perfect, and their labels read "Good", "Great"
                // and "Perfect".
                win.words.words[i] = Ui.Label(win.words.gameObject, said[i].ToLowerInvariant(), said[i]).gameObject;
                win.words.words[i].SetActive(false);
            }
            // The new-record mark grows in when VictoryView restarts its tween.
            win.newRecord = Ui.Label(view, "newRecord", "NEW RECORD").gameObject.AddComponent<DOTweenAnimation>();
            win.newRecord.autoPlay = false;
            // Scale zero also keeps the mark out of the snapshot until its tween grows it.
            win.newRecord.transform.localScale = Vector3.zero;
            win.rewardSound = Ui.Many<AudioSource>(view, "rewardSound", 3);
            win.starSpreads = Ui.Many<ParticleSystem>(view, "starSpread", 3);
            win.getCoinButton = Ui.AdsButton(view, "getCoinButton");
            // Only the ads button inside the video roller's ads button is kept.
            win.videoRoller_btn = Ui.AdsButton(view, "videoRoller_btn").adsBtn;
            win.freeRoller_btn = Ui.Btn(view, "freeRoller_btn");
            var spin = win.freeRoller_btn.gameObject.AddComponent<SpinFinger>();
            spin.freeSpinButton = win.freeRoller_btn;
            spin.finger = Assets.Child(win.freeRoller_btn.gameObject, "finger", typeof(Image));
            spin.finger.GetComponent<Image>().sprite = Assets.Sprite("finger");
            spin.delayTime = 1;
            spin.moveDuration = 0.5f;
            spin.moveTimes = 4;
            spin.targetposition = new Vector2(40, -40);
            spin.finger.SetActive(false);
            Ui.Wire(view);
            // These buttons are hidden only after Ui.Wire(view) has run.
            foreach (var hidden in new Component[] { win.next_btn, win.videoRoller_btn, win.freeRoller_btn, win.getCoinButton })
            {
                Ui.Hide(hidden);
            }
            win.unavailableMask.SetActive(false);
        }
    }
}
