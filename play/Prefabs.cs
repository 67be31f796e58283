// The start program's part (the editor's): the project's prefabs and Resources folders, and the
// DragonBones armature data the targets are exported with.
using System.Collections.Generic;
using DG.Tweening;
using DragonBones;
using Saga;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Play
{
    public static class Prefabs
    {
        /// <summary>
        /// Register fills these, and the scenes copy chapterItem, levelItem and the rest into their
        /// views, so it has to run before any scene builds.
        /// </summary>
        public static GameObject chapterItem, levelItem, line, hintLine, massCenter, editorButton;
        public static CoinFly coin;

        static GameObject Make(string name, System.Action<GameObject> build) => EngineHost.Prefab(name, build);

        /// <summary>
        /// The key is the folder joined to the prefab's name with no separator added, so callers
        /// pass the trailing slash: "perfabs/goods/" and Plank give "perfabs/goods/Plank". It
        /// returns the prefab so a Make call can be wrapped inline.
        /// </summary>
        static GameObject Res(string path, GameObject prefab)
        {
            EngineHost.RegisterResource(path + prefab.name, prefab);
            return prefab;
        }

        public static void Register()
        {
            chapterItem = Make("ChapterItem", go =>
            {
                // Wire has to come before Hide: user_pic is only set once Wire fills the unset
                // fields, and Hide reads its gameObject.
                Ui.Wire(go.AddComponent<ChapterItem>().gameObject);
                Ui.Hide(go.GetComponent<ChapterItem>().user_pic);
            });
            levelItem = Make("LevelItem", go =>
            {
                var item = go.AddComponent<LevelItem>();
                item.stars = Ui.Many<Image>(go, "star", 3);
                Ui.Wire(go);
                Ui.Hide(item.user_pic);
            });
            coin = Make("Coin", go =>
            {
                go.AddComponent<Image>().sprite = Assets.Sprite("coin");
                go.AddComponent<CoinFly>();
            }).GetComponent<CoinFly>();
            // FlyCoinAction gets the coin prefab only after the coin has been built just above.
            Assets.Get<FlyCoinAction>().coinPrefab = coin;
            hintLine = Make("HintLine", go => go.AddComponent<LineRenderer>());
            massCenter = Make("MassCenter", go => go.AddComponent<SpriteRenderer>());
            editorButton = Make("SpawnButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Ui.Label(go, "label");
            });
            // Skins needs the shop config that Start.Configs loads before Register, and it sets
            // line, which Actors and Items do not touch.
            Skins();
            Actors();
            Items();
        }

        /// <summary>The shop items' prefabs and icons, named after the shop type and id (Ball1, Ball1Icon).</summary>
        static void Skins()
        {
            foreach (var shop in Assets.Get<ShopCfgManager>().shops)
            {
                foreach (var item in shop.items)
                {
                    // Background items become sliced UI images, ink items become a LineRenderer
                    // with a Rigidbody2D, and every other shop type becomes a plain
                    // SpriteRenderer.
                    string name = shop.shopType.ToString() + item.id;
                    item.icon = Assets.Sprite(name + "Icon");
                    // Each foreach iteration gets its own name and shop variables, so every build
                    // lambda captures its own item's values.
                    item.prefab = Make(name, go =>
                    {
                        if (shop.shopType == ShopType.BackGround)
                        {
                            var image = go.AddComponent<Image>();
                            image.sprite = Assets.Sprite(name);
                            image.type = Image.Type.Sliced;
                        }
                        else if (shop.shopType == ShopType.Ink)
                        {
                            // An ink is the drawn line's template: DrawingSprite clones it per stroke.
                            go.AddComponent<LineRenderer>().material = new Material(Shader.Find("Sprites/Default")) { name = name };
                            go.AddComponent<Rigidbody2D>();
                        }
                        else
                        {
                            go.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(name);
                        }
                    });
                }
            }
            // line is the first ink item's prefab, so the Ink shop must hold at least one item or
            // this line throws.
            line = Assets.Get<ShopCfgManager>().GetShopByType(ShopType.Ink).items[0].prefab;
        }

        /// <summary>
        /// It returns the renderer so callers can tint it or reach its object, as RedSaucer and Box
        /// do.
        /// </summary>
        static SpriteRenderer Look(GameObject go, string sprite)
        {
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Assets.Sprite(sprite);
            return sr;
        }

        /// <summary>The ball ("perfabs/hedgehog") and the targets ("animator/enymy/").</summary>
        static void Actors()
        {
            var death = Make("DeathEffect", go => go.AddComponent<ParticleSystem>());
            // The ball ends up registered as "perfabs/hedgehog"; its look is the Ball1 sprite,
            // which matches the first ball skin's name.
            Res("perfabs/", Make("hedgehog", go =>
            {
                go.tag = "Player";
                Look(go, "Ball1");
                go.AddComponent<CircleCollider2D>().radius = 0.3f;
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<AudioSource>();
                go.AddComponent<Hedgehog>().deathEffectPrefab = death;
                // The Ball shop object itself is handed over, and its items already have the icons
                // and prefabs that Skins set.
                go.AddComponent<SkinController>().cfgDic = Assets.Get<ShopCfgManager>().GetShopByType(ShopType.Ball);
                Ui.Wire(go);
            }));

            var factory = UnityFactory.factory;
            // Each armature is registered under the same string that Armature later stores as
            // armatureName, which is how the component finds its data.
            factory.RegisterArmature("WorkerBoy-Standby", new Dictionary<string, float> { { "standby", 1f } });
            factory.RegisterArmature("WorkerBoy-Victory", new Dictionary<string, float> { { "victory", 1f } });
            Res("animator/enymy/", Make("WorkerBoy", go =>
            {
                go.tag = "Enemy";
                go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.6f);
                go.AddComponent<Worker>();
                // The armature child is named after the armature it plays.
                Armature(Assets.Child(go, "WorkerBoy-Standby"), "WorkerBoy-Standby");
                Look(go, "WorkerBoy");
            }));

            // The alien's clips are child armatures named for the turn they play (anim_<turn>_<id>).
            var clips = new Dictionary<string, float>
            {
                { "anim_start_001", 1f }, { "anim_start_002", 1f }, { "anim_idle_000", 2f },
                { "anim_die_001", 1.5f }, { "anim_end_001", 1f }, { "anim_end_002", 1f },
            };
            Res("animator/enymy/", Make("DanceAlien", go =>
            {
                go.tag = "Enemy";
                go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.6f);
                // The worker is given the SortingGroup added beside it.
                go.AddComponent<DanceAlienWorker>().sg = go.AddComponent<SortingGroup>();
                // Each clip gets its own armature named "DanceAlien-" plus the clip key, and its
                // own inactive child named after the key; with the Spine clip below, that makes
                // seven hidden clip children.
                foreach (var clip in clips)
                {
                    factory.RegisterArmature("DanceAlien-" + clip.Key, new Dictionary<string, float> { { clip.Key, clip.Value } });
                    var child = Assets.Child(go, clip.Key);
                    Armature(child, "DanceAlien-" + clip.Key).animationName = clip.Key;
                    child.AddComponent<AlienAnimControl>();
                    child.SetActive(false);
                }
                // One clip is a Spine skeleton instead of an armature.
                Assets.Child(go, "anim_die_002", typeof(SkeletonAnimation), typeof(AlienAnimControl)).SetActive(false);
            }));
        }

        static UnityArmatureComponent Armature(GameObject go, string armature)
        {
            var a = go.AddComponent<UnityArmatureComponent>();
            a.armatureName = armature;
            return a;
        }

        /// <summary>The level items ("perfabs/goods/"), the ones the shipped levels and the editor use.</summary>
        static void Items()
        {
            Res("perfabs/goods/", Make("Plank", go =>
            {
                Look(go, "Plank");
                go.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.3f);
            }));
            Res("perfabs/goods/", Make("Box", go =>
            {
                // A basic graphic swaps child 0 (still) for child 1 (physical).
                go.tag = "BasicGraphics";
                // still is created first and physical second, and only still is left active.
                Look(Assets.Child(go, "still"), "Box");
                Look(Assets.Child(go, "physical"), "BoxPhysical").gameObject.SetActive(false);
                go.AddComponent<BoxCollider2D>();
                go.AddComponent<Rigidbody2D>().mass = 2;
            }));
            Res("perfabs/goods/", Make("RotateStick", go =>
            {
                Look(go, "RotateStick");
                go.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 0.2f);
                // Kinematic, so the ClockWiseRotation tween turns the stick without gravity moving
                // it; Windmill below has no body at all.
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                var spin = go.AddComponent<ClockWiseRotation>();
                spin.duration = 4;
                spin.easeMode = Ease.Linear;
            }));
            Res("perfabs/goods/", Make("Windmill", go =>
            {
                Look(go, "Windmill");
                go.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.3f);
                var spin = go.AddComponent<AntiClockWiseRotation>();
                spin.duration = 3;
                spin.easeMode = Ease.Linear;
            }));
            Res("perfabs/goods/", Make("Gear", go =>
            {
                Look(go, "Gear");
                go.AddComponent<CircleCollider2D>();
                go.AddComponent<RotateBehaviour>().rotateSpeed = 90;
            }));
            Res("perfabs/goods/", Make("Pendulum", go =>
            {
                // The pendulum starts tilted 45 degrees about z, and the SwingBall tween takes
                // over from there.
                go.transform.eulerAngles = new Vector3(0, 0, 45);
                Look(go, "Pendulum");
                go.AddComponent<CircleCollider2D>();
                var swing = go.AddComponent<SwingBall>();
                swing.durationTime = 2;
                swing.easeMode = Ease.InOutSine;
                Ui.Wire(go);
            }));
            Res("perfabs/goods/", Make("RedSaucer", go =>
            {
                // The red tint multiplies the RedSaucer sprite's own colors.
                Look(go, "RedSaucer").color = Color.red;
                go.AddComponent<CircleCollider2D>();
                Ui.Wire(go.AddComponent<RedSaucer>().gameObject);
            }));
            Res("perfabs/goods/", Make("LiquidWater", go =>
            {
                Look(go, "LiquidWater");
                go.AddComponent<CircleCollider2D>().radius = 0.2f;
                var body = go.AddComponent<Rigidbody2D>();
                body.mass = 0.5f;
                var still = go.AddComponent<ChangeKinematicInEditor>();
                // ChangeKinematicInEditor is given the body it works on.
                still.effect = body;
                Ui.Wire(go);
            }));
            // This loop makes four prefabs, TransferPointIn_Red, TransferPointOut_Red,
            // TransferPointIn_Blue and TransferPointOut_Blue, since the enum's ToString gives the
            // color's name.
            foreach (var color in new[] { TransferType.Red, TransferType.Blue })
            {
                Res("perfabs/goods/", Make("TransferPointIn_" + color, go =>
                {
                    Look(go, "TransferIn" + color);
                    // An entrance is a trigger, so objects pass through it and set off its trigger
                    // events instead of colliding.
                    go.AddComponent<CircleCollider2D>().isTrigger = true;
                    go.AddComponent<TransferPointIn>().tType = color;
                    var glow = Assets.Child(go, "effect");
                    glow.AddComponent<ParticleSystem>();
                    // ShowEffect gets the glow child that holds the particle system.
                    go.AddComponent<ShowEffect>().effect = glow;
                }));
                Res("perfabs/goods/", Make("TransferPointOut_" + color, go =>
                {
                    Look(go, "TransferOut" + color);
                    go.AddComponent<TransferPointOut>().tType = color;
                    // Only the editor selects an exit: its box stays off in play.
                    var box = go.AddComponent<BoxCollider2D>();
                    box.enabled = false;
                    go.AddComponent<ShowTriggerInEditor>().selectTrigger = box;
                }));
            }
            Res("perfabs/goods_db/", Make("Flower", go =>
            {
                // Flower's armature is registered inside its build callback, and it lives in its
                // own "perfabs/goods_db/" folder apart from the sprite-based items.
                UnityFactory.factory.RegisterArmature("Flower-Standby", new Dictionary<string, float> { { "sway", 2f } });
                Armature(Assets.Child(go, "Flower-Standby"), "Flower-Standby");
            }));
        }
    }
}
