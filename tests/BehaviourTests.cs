/*
 * Drives the game through the TestGame helpers. SavedPlayer or NewPlayer sets up saved state, Run
 * sends text commands such as click, collide and wait, and Commands.Frame or Commands.Play step
 * the engine host by one frame or by a span of time. Objects are read back by name or path through
 * Commands.Find, and their angles, positions, active flags, sort orders and saved values are
 * compared with what the game should show after that time. The later tests call helper classes
 * directly, and two nested components expose protected hooks for them.
 */
using System.Linq;
using Coffee.UIExtensions;
using com.privacy.sdk;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class BehaviourTests
    {
        /// <summary>Starts the program with chapter 2 open and enters the given level.</summary>
        static void Level(int id, int screenHeight = 1920)
        {
            // Chapter 2 is unlocked up to 203 and LastPlayLevel is the id, so the main page's
            // enterButton opens that level; the 1.5 s wait lets the load finish before any assert.
            SavedPlayer(("Level", 203), ("Chapter", 2), ("LastPlayLevel", id));
            // Set before entering, so the scene reads this height when it lays itself out; only
            // GameSceneIsSizedAndOrderedForTheScreen passes a value other than 1920.
            Screen.height = screenHeight;
            Run("click enterButton", "wait 1.5");
        }

        /// <summary>
        /// Commands.Find takes a name or a slash path such as "Scenery/tree".
        /// </summary>
        static Transform T(string name) => Commands.Find(name).transform;

        static float Z(string name) => T(name).eulerAngles.z;

        /// <summary>
        /// Signed shortest turn in [-180, 180). C#'s % keeps the dividend's sign, so +540 first
        /// lifts the remainder above zero. Example: from 350 to 10 gives (-340 + 540) % 360 - 180 =
        /// 20; from 10 to 350 gives 160 - 180 = -20.
        /// </summary>
        static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

        [Fact]
        public void LevelItemsTurnAndSwingInPlay()
        {
            Level(203);
            string[] items = { "RotateStick", "Windmill", "Gear" };
            var from = items.Select(Z).ToArray();
            // low and high start past each other so the first sample replaces both; z is the
            // pendulum angle wrapped by Turn(0, ...) into [-180, 180); step holds the largest
            // change seen in one frame.
            float low = 90, high = -90, step = 0, z = Turn(0, Z("Pendulum"));
            for (int f = 0; f < 300; f++)
            {
                Commands.Frame();
                step = Mathf.Max(step, Mathf.Abs(Turn(z, Z("Pendulum"))));
                z = Turn(0, Z("Pendulum"));
                low = Mathf.Min(low, z);
                high = Mathf.Max(high, z);
                // After 30 frames. The expected values are half of each item's turn per second
                // (359 over 4 s halved, 359 over 3 s halved, 90 halved), so 30 frames count as 0.5
                // s here. Precision 0 compares whole degrees, and the sign gives the direction.
                if (f == 29)
                {
                    var turned = items.Select((n, i) => Turn(from[i], Z(n))).ToArray();
                    Assert.Equal(-359f / 4 / 2, turned[0], 0);  // clockwise, 359 degrees in 4 s
                    Assert.Equal(359f / 3 / 2, turned[1], 0);   // anticlockwise, 359 degrees in 3 s
                    Assert.Equal(45f, turned[2], 0);            // 90 degrees a second
                }
            }
            // The pendulum swings to and fro between its start, 45, and the mirrored -45.
            Assert.Equal((-45f, 45f), ((float)System.Math.Round(low), (float)System.Math.Round(high)));
            // No frame may move the pendulum 3 degrees or more, so it must swing through the arc
            // rather than snap from one end to the other.
            Assert.True(step < 3, "jumped " + step);
        }

        [Fact]
        public void TransferMovesThePlayerToTheMatchingExit()
        {
            Level(203);
            var ball = T("hedgehog");
            var body = ball.GetComponent<Rigidbody2D>();
            // A non-zero velocity before entering, so the zero checked later shows the transfer
            // cleared it.
            body.velocity = new Vector2(3, -2);
            Run("collide hedgehog TransferPointIn_Blue");
            // Just after contact the ball is taken out of physics and is partway through
            // shrinking: its scale is strictly between 0.01 and 0.99.
            Assert.True(body.isKinematic);
            Assert.InRange(ball.localScale.x, 0.01f, 0.99f);
            // After 1.5 s it sits exactly on the blue exit with no velocity and is still
            // kinematic.
            Run("wait 1.5");
            Assert.True(body.isKinematic);
            Assert.Equal(T("TransferPointOut_Blue").position, ball.position);
            Assert.Equal(Vector2.zero, body.velocity);
            // One more second: dynamic again and back to full size.
            Run("wait 1");
            Assert.False(body.isKinematic);
            Assert.Equal(Vector3.one, ball.localScale);
        }

        [Fact]
        public void HitEffectHidesWhenItsClipEnds()
        {
            Level(101);
            Run("collide hedgehog WorkerBoy");
            // The hit effect is a child of the GameManager object, found through
            // GameManager.Instance.
            var hit = GameManager.Instance.transform.Find("BeHit").gameObject;
            Assert.True(hit.activeSelf);
            // Within half a second of the hit the clip has ended and the effect is hidden again.
            Run("wait 0.5");
            Assert.False(hit.activeSelf);
        }

        [Fact]
        public void AlienDieLastsItsArmatureOrSpineLength()
        {
            // Each level holds a DanceAlien whose die animation lasts the given seconds: 1.5 at
            // 103 and 2.3 at 203. Level resets the saved state on every pass.
            foreach (var (level, length) in new[] { (103, 1.5f), (203, 2.3f) })
            {
                Level(level);
                // The checks bracket the end: 0.2 s before it the turn state is still die, and at
                // the end it has become end.
                Run("collide hedgehog DanceAlien", "wait " + (length - 0.2f));
                Assert.Equal(TurnState.die, Assets.Get<GameStatus>().turnState.Value);
                Run("wait 0.2");
                Assert.Equal(TurnState.end, Assets.Get<GameStatus>().turnState.Value);
            }
        }

        [Fact]
        public void PencilShowsWhileDrawing()
        {
            Level(101);
            var pen = T("Pencil").GetComponent<SpriteRenderer>();
            Assert.False(pen.enabled);
            // The stroke starts at (300, 900) and moves 20 pixels right and down per frame, ten
            // frames in all.
            Input.SetMousePosition(new Vector3(300, 900));
            Input.SetMouseButton(0, true);
            for (int i = 0; i < 10; i++)
            {
                Input.SetMousePosition(new Vector3(300 + 20 * i, 900 - 20 * i));
                Commands.Frame();
            }
            // The pencil is visible only while the button is held.
            Assert.True(pen.enabled);
            Input.SetMouseButton(0, false);
            // 0.2 s after release the pencil is hidden again.
            Commands.Play(0.2f);
            Assert.False(pen.enabled);
            // It rides on the pointer, where the stroke stopped, at its own size.
            Assert.Equal(T("MousePointer").position, pen.transform.position);
            // A non-zero position rules out the case where both the pencil and the pointer stayed
            // at the origin.
            Assert.NotEqual(Vector3.zero, pen.transform.position);
            // A world scale of 1 means the pencil is not scaled by any parent.
            Assert.Equal(1f, pen.transform.lossyScale.x, 3);
        }

        [Fact]
        public void RollerLightsBlinkAndRaysSpin()
        {
            NewPlayer();
            Assets.Get<UIViewValue>().SetView(ViewType.LuckyRollerView);  // as the victory's spin button does
            var lit = T("LuckyRollerView/lights/lit").gameObject;
            var dim = lit.transform.parent.Find("dim").gameObject;
            float z = Z("LuckyRollerView/rays");
            bool wasLit = lit.activeSelf;
            // The lit and dim objects are always in opposite states.
            Assert.NotEqual(wasLit, dim.activeSelf);
            Run("wait 0.5");
            // After 0.5 s both have swapped, so they blink at least once in that time.
            Assert.Equal(!wasLit, lit.activeSelf);
            Assert.Equal(wasLit, dim.activeSelf);
            // The rays turned -50 degrees in 0.5 s, which is clockwise under Unity's z convention,
            // or 100 degrees a second.
            Assert.Equal(-50f, Turn(z, Z("LuckyRollerView/rays")), 0);
        }

        [Fact]
        public void GameSceneIsSizedAndOrderedForTheScreen()
        {
            // Enters with a screen 2340 pixels high, so the camera size differs from the default
            // 1920.
            Level(101, 2340);
            // 540 pixels wide at this aspect make 1170 high, at 96 pixels a unit.
            Assert.Equal(1170f / 96 / 2, Camera.main.orthographicSize, 3);
            // The Scenery root is kept at exactly 100 times the background canvas's scale.
            Assert.Equal(T("BackgroundCanvas").localScale * 100, T("Scenery").localScale);
            var tree = T("Scenery/tree");
            // Sort order is minus the world y in sixteenths, rounded, so lower sprites draw in
            // front. Example: y = -2.5 gives order 40.
            Assert.Equal(-Mathf.RoundToInt(tree.position.y * 16), tree.GetComponent<SpriteRenderer>().sortingOrder);
            var bird = T("Scenery/bird");
            // Moving the bird one unit down and stepping a frame raises its order by 16, which
            // shows the order is recomputed each frame rather than once at start.
            bird.position -= Vector3.up;
            Commands.Frame();
            Assert.Equal(-Mathf.RoundToInt(bird.position.y * 16), bird.GetComponent<SpriteRenderer>().sortingOrder);
            // The pencil uses a fixed order of 50.
            Assert.Equal(50, T("Pencil").GetComponent<SpriteRenderer>().sortingOrder);
            var coin = T("coinButton");
            // The coin button carries its own Canvas that overrides sorting at order 10, plus a
            // GraphicRaycaster so it still takes clicks on that canvas.
            Assert.True(coin.GetComponent<Canvas>().overrideSorting);
            Assert.Equal(10, coin.GetComponent<Canvas>().sortingOrder);
            Assert.NotNull(coin.GetComponent<GraphicRaycaster>());
            // The glow follows the coin button's position.
            Assert.Equal(coin.position, T("CoinGlow").position);
        }

        public class Popup : PopupEffect
        {
            /// <summary>
            /// Exposes PopupEffect's protected Show for the popup test.
            /// </summary>
            public void Open() => Show(transform);
        }

        public class Actor : PoolableBase
        {
            /// <summary>
            /// Counts the pool's hooks so the test can check each one ran once.
            /// </summary>
            public int rents, returns;
            public override void OnBeforeRent() => rents++;
            public override void OnBeforeReturn() => returns++;
        }

        [Fact]
        public void NumberTextAndAdHelpersKeepTheirDocumentedResults()
        {
            // Each of these asserts fixes one result of Packer.ToFloat, with components given as
            // scalars or as a Vector4, so any change to the packing shows here.
            Assert.Equal(63f, Packer.ToFloat(1, 0, 0, 0));
            Assert.Equal(63f * (1 << 18), Packer.ToFloat(new Vector4(-1, 0, 0, 2)));
            Assert.Equal(255f * 256, Packer.ToFloat(0, 1, -3));
            // 16777215 is 2^24 - 1.
            Assert.Equal(16777215f, Packer.ToFloat(1, 1));
            string made = "A line, drawn twice: ok?";
            string coded = EncryptorDecryptor.EncryptDecrypt(made);
            // The coded text has the same length and differs from the input at every character.
            Assert.True(coded.Length == made.Length && coded.Zip(made).All(p => p.First != p.Second));
            // A second pass returns the input, so the same call both encodes and decodes.
            Assert.Equal(made, EncryptorDecryptor.EncryptDecrypt(coded));
            var list = Enumerable.Range(0, 10).ToList();
            // Shuffle works in place: the order changes but the elements stay the same.
            list.Shuffle();
            Assert.NotEqual(Enumerable.Range(0, 10), list);
            Assert.Equal(Enumerable.Range(0, 10), list.OrderBy(i => i));
            // The type strings are matched case-sensitively: "Banner" and null both give UNKNOWN.
            Assert.Equal(new[] { AdType.BANNER, AdType.INTERSTITIAL, AdType.REWARDVIDEO, AdType.NATIVE, AdType.UNKNOWN, AdType.UNKNOWN },
                new[] { "banner", "inter", "rewarded", "native", "Banner", null }.Select(t => new AdUnit { type = t }.AdType));
            string[] names = { "Reward", "Inter_win", "Inter_fail", "Inter_restart", "Native_pause", "Native_exit", "Banner", "reward" };
            // The eight names map in order to AdName values 0 to 7. The lowercase "reward" gives
            // 7, the last value, not Reward's 0.
            Assert.Equal(Enumerable.Range(0, 8).Cast<AdName>(), names.Select(n => new AdUnit { name = n }.AdName));
        }

        [Fact]
        public void ObjectHelpersKeepTheirDocumentedResults()
        {
            NewPlayer();
            var host = new GameObject("host").AddComponent<Popup>();
            // The configs are saved and then nulled, so both init coroutines have to wait for
            // them.
            var (ads, events) = (Configs.adConfig, Configs.eventConfig);
            (Configs.adConfig, Configs.eventConfig) = (null, null);
            int called = 0;
            host.StartCoroutine(Configs.AdConfigInit(() => called++));
            host.StartCoroutine(Configs.EventConfigInit(() => called += 10));
            Commands.Play(0.5f);
            // While the configs are null, 0.5 s passes with neither callback run.
            Assert.Equal(0, called);
            (Configs.adConfig, Configs.eventConfig) = (ads ?? new AdConfig(), events ?? new DataStatistics.StatisticsEvent());
            Commands.Frame();
            // One frame after the configs return, both callbacks run once each: 1 + 10 = 11. The
            // distinct step sizes show that neither callback ran twice.
            Assert.Equal(11, called);

            // Starting from scale zero, the popup overshoots to 1.1 at 0.4 s and settles at
            // exactly 1 by 0.6 s.
            host.transform.localScale = Vector3.zero;
            host.Open();
            Commands.Play(0.4f);
            Assert.Equal(1.1f, host.transform.localScale.x, 2);
            Commands.Play(0.2f);
            Assert.Equal(Vector3.one, host.transform.localScale);

            var mirror = host.gameObject.AddComponent<MirrorTransform>();
            // Mirror sets y = 0 to 180, y = 180 to 0, and y = 90 to 0, read back rounded to whole
            // degrees.
            Assert.Equal(new[] { 180.0, 0, 0 }, new[] { 0f, 180f, 90f }.Select(y =>
            {
                host.transform.localEulerAngles = Vector3.up * y;
                mirror.Mirror();
                return System.Math.Round(host.transform.localEulerAngles.y);
            }));

            // EngineHost.Prefab builds a named prefab and lets the lambda add the component. With
            // a null parent the pool creates its own parent, named after the component type's full
            // name.
            var pool = new ObjectPooler<Popup>(EngineHost.Prefab("popup", go => go.AddComponent<Popup>()).GetComponent<Popup>(), null);
            var rented = pool.Rent();
            Assert.Equal("PoolParent_" + typeof(Popup), rented.transform.parent.name);
            pool.Return(rented);
            // Return deactivates the object, and the next Rent hands back that same instance.
            Assert.False(rented.gameObject.activeSelf);
            Assert.Same(rented, pool.Rent());
            var actors = new ActorPooler<Actor>(EngineHost.Prefab("actor", go => go.AddComponent<Actor>()).GetComponent<Actor>(), host.transform);
            var actor = actors.Rent();
            actors.Return(actor);
            // ActorPooler calls OnBeforeRent and OnBeforeReturn once each, deactivates the object
            // on return, and keeps it under the given parent.
            Assert.Equal((1, 1, false, host.transform), (actor.rents, actor.returns, actor.gameObject.activeSelf, actor.transform.parent));

            // The cache list is static, so it is cleared before the test to keep earlier entries
            // out of the counts.
            MaterialCache.materialCaches.Clear();
            int built = 0;
            Material Make() { built++; return new Material(Shader.Find("UI/Default")); }
            var a = MaterialCache.Register(1, null, Make);
            // Registering the same key again returns the same entry and raises its reference
            // count.
            Assert.Same(a, MaterialCache.Register(1, null, Make));
            Object.DestroyImmediate(a.material);
            // Once the entry's material is destroyed, the same key builds a new entry. a stays at
            // 2 references, b starts at 1, and Make has run twice.
            var b = MaterialCache.Register(1, null, Make);
            Assert.Equal((2, 1, 2), (a.referenceCount, b.referenceCount, built));
            var c = MaterialCache.Register(2, Make);
            Object.DestroyImmediate(c.material);
            // The overload without the second argument returns the existing entry for key 2 even
            // though its material was destroyed.
            Assert.Same(c, MaterialCache.Register(2, Make));
            MaterialCache.Unregister(b);
            Assert.Null(b.material);
            // Unregister clears b's material and drops it. Only c is left, so a was replaced in
            // the list when b was built.
            Assert.Equal(new[] { c }, MaterialCache.materialCaches);

            var image = new GameObject("image", typeof(RectTransform)).AddComponent<Image>();
            ((RectTransform)image.transform).sizeDelta = new Vector2(100, 200);
            // The image is 100 by 200 with the default centred pivot; the RectTransform area with
            // argument 1 comes out as 200 by 200 from (-50, -100).
            Assert.Equal(new Rect(-50, -100, 200, 200), EffectArea.RectTransform.GetEffectArea(null, image, 1));
            Assert.Equal(new Rect(0, 0, 1, 1), EffectArea.Character.GetEffectArea(null, image));
            var vh = new VertexHelper();
            vh.AddVert(new UIVertex { position = new Vector3(-3, 4) });
            vh.AddVert(new UIVertex { position = new Vector3(5, 1) });
            // Fit gives the bounds of the vertices: x from -3 to 5 (width 8) and y from 1 to 4
            // (height 3).
            Assert.Equal(new Rect(-3, 1, 8, 3), EffectArea.Fit.GetEffectArea(vh, image));
        }
    }
}
