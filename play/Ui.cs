// The start program's part (the editor's): small helpers for laying out scene and prefab objects as the
// inspector holds them: views, buttons, images, and the scene basics every scene has.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    public static class Ui
    {
        /// <summary>A view: its own canvas, a ViewTypeScript, hidden unless it opens with the scene.</summary>
        public static GameObject View(string name, ViewType type, bool active, GameObject parent = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            go.AddComponent<GraphicRaycaster>();
            go.AddComponent<ViewTypeScript>().viewType = type;
            go.SetActive(active);
            return go;
        }

        /// <summary>A button; the listener is the inspector's persistent call, when there is one.</summary>
        public static Button Btn(GameObject parent, string name, UnityAction onClick = null)
        {
            var b = Assets.Child(parent, name).AddComponent<Button>();
            if (onClick != null)
            {
                b.onClick.AddListener(onClick);
            }
            return b;
        }

        /// <summary>A sound or music toggle: background, icon and (child 2) the muted mark.</summary>
        public static Button Toggle(GameObject parent, string name)
        {
            var b = Btn(parent, name);
            foreach (var part in new[] { "bg", "icon", "muted" })
            {
                Assets.Child(b.gameObject, part, typeof(Image));
            }
            return b;
        }

        /// <summary>A view with the sound settings: its script, AudioManager, and the music and sound toggles.</summary>
        public static void SoundView<T>(ViewType type, string music, string sound, Action<T, Button, Button> setToggles) where T : Component
        {
            var view = View(type.ToString(), type, false);
            var script = view.AddComponent<T>();
            view.AddComponent<AudioManager>();
            setToggles(script, Toggle(view, music), Toggle(view, sound));
            Wire(view);
        }

        public static T[] Many<T>(GameObject parent, string prefix, int count) where T : Component
        {
            var list = new T[count];
            for (int i = 0; i < count; i++)
            {
                list[i] = Assets.Child(parent, prefix + (i + 1)).AddComponent<T>();
            }
            return list;
        }

        public static Text Label(GameObject parent, string name, string text = "")
        {
            var t = Assets.Child(parent, name).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A rewarded-video button: the Button and its AdsButtonObservable on one object.</summary>
        public static AdsButtonObservable AdsButton(GameObject parent, string name)
        {
            var b = Btn(parent, name);
            var ads = b.gameObject.AddComponent<AdsButtonObservable>();
            ads.adsBtn = b;
            return ads;
        }

        /// <summary>The inspector's part for every script on the object: unset fields get their values.</summary>
        public static GameObject Wire(GameObject go)
        {
            foreach (var c in go.GetComponents<Component>())
            {
                Assets.Wire(c, go);
            }
            return go;
        }

        public static void Hide(Component c) => c.gameObject.SetActive(false);

        /// <summary>What every scene holds: the tagged camera, the tagged audio object and the event system.</summary>
        public static void Basics()
        {
            var camObj = new GameObject("Main Camera") { tag = "MainCamera" };
            camObj.transform.position = new Vector3(0, 0, -10);
            var cam = camObj.AddComponent<Camera>();
            cam.orthographicSize = 5;
            camObj.AddComponent<CameraManager>().cam = cam;
            // Sized for the screen; at 1080x1920 it keeps the 5 units the scenes are laid out in.
            camObj.AddComponent<PixelDensityCamera>().pixelsToUnits = 96;

            // AudioManager and the views play child 1 (click) and child 2 (enter); child 0 is the music.
            var audio = new GameObject("Audio") { tag = "Audio" };
            foreach (var part in new[] { "music", "click", "enter" })
            {
                Assets.Child(audio, part).AddComponent<AudioSource>().loop = part == "music";
            }
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        /// <summary>The gold counter's canvas; its coin button is where flying coins land.</summary>
        public static void CoinView()
        {
            var view = View("CoinView", ViewType.FlyCoinView, true);
            view.AddComponent<CoinView>();
            var coin = Btn(view, "coinButton");
            coin.transform.position = new Vector3(2, 4.5f, 0);
            Assets.Get<PositionValue>().prop.Value = coin.transform.position;
            coin.gameObject.AddComponent<com.solrilia.minigame.editor.LayerSetting>().order = 10;
            // The glow where the flying coins land.
            var glow = new GameObject("CoinGlow");
            glow.AddComponent<SpriteRenderer>().sprite = Assets.Sprite("coinGlow");
            Wire(glow.AddComponent<FollowPosition>().gameObject);
        }
    }
}
