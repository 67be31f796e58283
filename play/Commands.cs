// The start program's part (the phone's): typed commands become taps, touches, keys, collisions and
// frames; each prints what it changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Each command shares the log, the count of native events already shown and the cover fade
    /// tracking; Run clears the log before each action, and Reset clears all three and counts the
    /// native log's current lines as already shown.
    /// </summary>
    public static class Commands
    {
        /// <summary>Seconds played after a tap: past the 0.5 s click throttle, as a user's next tap would be.</summary>
        public static float tapSeconds = 0.6f;
        /// <summary>
        /// The notes and errors of one action command; Run clears it before the action and returns
        /// it followed by the snapshot diff.
        /// </summary>
        static readonly StringBuilder log = new StringBuilder();
        /// <summary>
        /// How many lines of the native log "events" has already returned.
        /// </summary>
        static int eventsShown;

        /// <summary>
        /// The words "show", "events" and "quit" answer at once and play no frames. Every other
        /// command snapshots the screen, acts, snapshots again and returns its notes followed by
        /// the difference between the two snapshots.
        /// </summary>
        public static string Run(string line)
        {
            // A null line counts as empty. RemoveEmptyEntries keeps repeated spaces from making
            // empty words, so "click  OK" still has two words.
            var words = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            // The words after the command, joined by single spaces; "click Main Menu" gives "Main
            // Menu".
            string rest = string.Join(" ", words.Skip(1));
            if (words[0] == "show")
            {
                return string.Join("\n", Snapshot().Select(p => p.Key + ": " + p.Value)) + "\n";
            }
            if (words[0] == "events")
            {
                var lines = NativeSdk.NativeLog.lines;
                var text = string.Concat(lines.Skip(eventsShown).Select(l => l + "\n"));
                eventsShown = lines.Count;
                return text.Length > 0 ? text : "(no new events)\n";
            }
            if (words[0] == "quit")
            {
                return "bye\n";
            }
            // The snapshot is taken before the action, so the diff below covers every frame the
            // action plays.
            var before = Snapshot();
            log.Clear();
            try
            {
                switch (words[0])
                {
                    case "click": Click(rest); break;
                    case "rclick": Tap(Point(rest), 1); break;
                    // Each word after "drag" must be an "x,y" point. A drag with no points fails
                    // at points[0], and that failure becomes an error line.
                    case "drag": Drag(words.Skip(1).Select(Point).ToList()); break;
                    // The invariant culture makes "0.5" parse with a dot whatever the machine's
                    // locale.
                    case "wait": Play(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    // Key names are matched without regard to case, so "key escape" gives
                    // KeyCode.Escape.
                    case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
                    // "collide", "move" and "type" index their words directly. Too few words throw
                    // IndexOutOfRangeException, which the catch turns into an error line.
                    case "collide": Collide(words[1], words[2]); break;
                    case "move": Move(words[1], Point(words[2])); break;
                    // The first word names the field; every later word joins into the text, so the
                    // text may contain spaces.
                    case "type": Type(words[1], string.Join(" ", words.Skip(2))); break;
                    default: return "unknown command: " + words[0] + "\n";
                }
            }
            catch (Exception e)
            {
                // A failing command still returns its diff, so the frames it played before failing
                // are shown.
                log.Append("error: " + e.GetType().Name + ": " + e.Message + "\n");
            }
            return log + Diff(before, Snapshot());
        }

        // ---- input ----

        static void Click(string what)
        {
            // A comma marks a screen point such as "120,300", tapped with the left button instead
            // of looking up a button.
            if (what.Contains(','))
            {
                Tap(Point(what), 0);
                return;
            }
            // Only buttons active in the hierarchy are candidates, both for name or path matches
            // and for the label fallback.
            var buttons = Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy).ToList();
            var matches = buttons.Where(b => Matches(b.gameObject, what)).ToList();
            if (matches.Count == 0)
            {
                // A button known by its label, as the editor's spawn buttons are.
                matches = buttons.Where(b => b.GetComponentInChildren<Text>()?.text == what).ToList();
            }
            if (matches.Count == 0)
            {
                log.Append("no button " + what + " on screen\n");
                return;
            }
            // The last match in FindObjectsOfType's order is tapped. The count is reported so an
            // ambiguous name is visible.
            var button = matches[matches.Count - 1];
            if (matches.Count > 1)
            {
                log.Append(matches.Count + " buttons match; tapped " + PathOf(button.transform) + "\n");
            }
            // uGUI's tap: onClick only from an active, interactable button.
            if (!button.IsActive() || !button.IsInteractable())
            {
                // This is only a note: the click below is still sent, and the button's own check
                // decides whether onClick fires.
                log.Append(PathOf(button.transform) + " does not react\n");
            }
            button.OnPointerClick(new PointerEventData(EventSystem.current));
            // Plays tapSeconds of frames, so the screen shows what the tap led to.
            Play(tapSeconds);
        }

        /// <summary>
        /// The button is pressed in one frame and released in the next, so scripts that read the
        /// press and the release each get a frame of their own.
        /// </summary>
        static void Tap(Vector2 p, int mouseButton)
        {
            Mouse.placed = true;
            Input.SetMousePosition(p);
            Input.SetMouseButton(mouseButton, true);
            Frame();
            Input.SetMouseButton(mouseButton, false);
            Frame();
            Play(0.1f);
        }

        /// <summary>A touch held from point to point (steps of at most 20 pixels, one a frame), then released.</summary>
        static void Drag(List<Vector2> points)
        {
            Mouse.placed = true;
            Input.SetMousePosition(points[0]);
            Input.SetMouseButton(0, true);
            Frame();
            for (int i = 1; i < points.Count; i++)
            {
                // Each leg is cut into steps of at most 20 pixels: from 0,0 to 50,0 is 50 pixels,
                // ceil(2.5) = 3 steps, landing at 16.7, 33.3 and 50. A leg of zero length still
                // plays one frame.
                int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(points[i - 1], points[i]) / 20f));
                for (int s = 1; s <= steps; s++)
                {
                    // On the last step s/steps is 1, so the touch lands exactly on each given
                    // point before the next leg starts.
                    Input.SetMousePosition(Vector2.Lerp(points[i - 1], points[i], (float)s / steps));
                    Frame();
                }
            }
            Input.SetMouseButton(0, false);
            Frame();
            Play(0.2f);
        }

        static void Key(KeyCode key)
        {
            // Down for one frame and up for the next, as a press of the key.
            Input.SetKey(key, true);
            Frame();
            Input.SetKey(key, false);
            Frame();
            Play(0.1f);
        }

        /// <summary>The physics host's part: a contact between two objects, told to both.</summary>
        static void Collide(string a, string b)
        {
            GameObject ga = Find(a), gb = Find(b);
            if (ga == null || gb == null)
            {
                log.Append("no object " + (ga == null ? a : b) + "\n");
                return;
            }
            Collider2D ca = ga.GetComponent<Collider2D>(), cb = gb.GetComponent<Collider2D>();
            // The contact is a trigger if either object has a trigger collider. Objects with no
            // Collider2D count as not triggers, so two of them get a collision.
            bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
            if (trigger)
            {
                Physics2D.SendTrigger(ga, gb);
            }
            else
            {
                Physics2D.SendCollision(ga, gb);
            }
            log.Append((trigger ? "trigger " : "collision ") + ga.name + " <-> " + gb.name + "\n");
            Play(0.1f);
        }

        /// <summary>The physics host's part: an object carried to a world point, then a frame.</summary>
        static void Move(string what, Vector2 to)
        {
            var go = Find(what);
            if (go == null)
            {
                log.Append("no object " + what + "\n");
                return;
            }
            // Only x and y move; z is kept from the object's current position.
            go.transform.position = new Vector3(to.x, to.y, go.transform.position.z);
            // A single frame, so the objects' reaction to their new place shows without further
            // time passing.
            Frame();
        }

        /// <summary>Typing into an input field, then ending the edit.</summary>
        static void Type(string what, string text)
        {
            var field = Find(what)?.GetComponent<InputField>();
            if (field == null)
            {
                log.Append("no input field " + what + "\n");
                return;
            }
            field.text = text;
            // Setting text does not end the edit, so onEndEdit is invoked directly with the same
            // text for its listeners.
            field.onEndEdit.Invoke(text);
            Play(0.1f);
        }

        static Vector2 Point(string xy)
        {
            // "x,y" in invariant culture; a point missing its second number throws, which Run
            // reports.
            var p = xy.Split(',');
            return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
        }

        // ---- frames ----

        static float coverAlpha = -1, coverPeak;

        public static void Play(float seconds)
        {
            // Half a frame is taken off the end so float drift does not add an extra frame. With a
            // frameStep of 0.02, 0.6 s from time 10 ends at 10.59, and frames stop once time
            // reaches 10.6. The do-while always plays at least one frame, even for zero seconds.
            float end = Time.unscaledTime + seconds - EngineHost.frameStep / 2;
            do
            {
                Frame();
            }
            while (Time.unscaledTime < end);
        }

        /// <summary>One frame, noting the loading cover's fades as they end.</summary>
        public static void Frame()
        {
            EngineHost.Frame();
            // An alpha of -1 means no cover exists. That keeps "no cover" apart from a cover that
            // is fully clear.
            var cover = LoadingUI.Instance != null ? LoadingUI.Instance.coverBg : null;
            float a = cover != null ? cover.color.a : -1;
            // Fade in: the previous frame had a cover at or below 0.001 alpha, and this frame's
            // cover is above it. A cover appearing out of nothing (previous -1) does not count.
            if (coverAlpha >= 0 && coverAlpha <= 0.001f && a > 0.001f)
            {
                Note("cover fading in");
            }
            // coverPeak holds the highest alpha since the last hide. A missing cover (-1) never
            // lowers it.
            coverPeak = Mathf.Max(coverPeak, a);
            // Hidden: the cover was visible last frame and exists now at about zero alpha. The
            // note reports the peak, which then resets for the next fade.
            if (coverAlpha > 0.001f && a >= 0 && a <= 0.001f)
            {
                Note("cover hidden (it reached " + coverPeak.ToString("0.00", CultureInfo.InvariantCulture) + ")");
                coverPeak = 0;
            }
            coverAlpha = a;
        }

        /// <summary>A line for what happened between two snapshots (scene loads, states, fades).</summary>
        public static void Note(string what)
        {
            // Notes are marked with "> " so they stand apart from the diff's "-", "+" and "~"
            // lines.
            log.Append("> " + what + "\n");
        }

        public static void Reset()
        {
            log.Clear();
            coverAlpha = -1;
            coverPeak = 0;
            // Native lines written before the reset are counted as already shown, so the next
            // "events" prints only later ones.
            eventsShown = NativeSdk.NativeLog.lines.Count;
        }

        // ---- what is on screen ----

        /// <summary>Scene, state, gold, then every visible object that shows something, by path.</summary>
        public static List<KeyValuePair<string, string>> Snapshot()
        {
            var list = new List<KeyValuePair<string, string>>();
            void Add(string k, string v) => list.Add(new KeyValuePair<string, string>(k, v));
            Add("scene", SceneManager.GetActiveScene().name);
            // Assets.Get creates the shared asset if no script has asked for it yet, so "show"
            // works in any scene.
            var status = Assets.Get<GameStatus>();
            Add("state", status.gameState.Value + " turn " + status.turnState.Value + (status.hasHint.Value ? " hint" : ""));
            var dm = DataManager.Instance;
            // The saved gold is added only when a DataManager instance and its store both exist.
            Add("gold", Assets.Get<IntValue>("playerGold").prop.Value + (dm != null && dm.dataStore != null ? " (saved " + dm.dataStore.gold + ")" : ""));
            // Every sound source loaded or spawned: the Audio object's, the views' and the ball's.
            Add("audio", string.Join(", ", Object.FindObjectsOfType<AudioSource>(true).Select(a => a.name + (a.mute ? " muted" : " on"))));
            // Only view objects active in the hierarchy are listed, in FindObjectsOfType's order.
            var views = Object.FindObjectsOfType<ViewTypeScript>().Where(v => v.gameObject.activeInHierarchy).Select(v => v.viewType.ToString());
            Add("views", string.Join(" ", views));
            var seen = new HashSet<string>();
            // Every root transform starts a walk; the keys are paths from that root, and "seen"
            // keeps them unique across roots.
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                Walk(root, root.name, list, seen);
            }
            return list;
        }

        static void Walk(Transform t, string path, List<KeyValuePair<string, string>> list, HashSet<string> seen)
        {
            // An inactive or zero-scaled object is skipped together with its children. This is how
            // the victory view's newRecord, which starts at scale zero, stays out of the snapshot
            // until it grows.
            if (!t.gameObject.activeSelf || t.localScale == Vector3.zero)
            {
                return;
            }
            string key = path;
            // A repeated path gets "#2", "#3" and so on: three siblings named "star" become star,
            // star#2 and star#3. Their children are walked under the suffixed key, so every key
            // stays distinct for Diff.
            for (int n = 2; !seen.Add(key); n++)
            {
                key = path + "#" + n;
            }
            // An object with nothing to show is left out, but its children are still walked.
            string d = Describe(t.gameObject);
            if (d != null)
            {
                list.Add(new KeyValuePair<string, string>(key, d));
            }
            foreach (Transform c in t)
            {
                Walk(c, key + "/" + c.name, list, seen);
            }
        }

        static string Describe(GameObject go)
        {
            var parts = new List<string>();
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                parts.Add("\"" + text.text + "\"");
            }
            var tmp = go.GetComponent<TMPro.TMP_Text>();
            if (tmp != null && tmp.enabled)
            {
                parts.Add("\"" + tmp.text + "\"");
            }
            var input = go.GetComponent<InputField>();
            if (input != null)
            {
                parts.Add("input \"" + input.text + "\"");
            }
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                // A disabled or non-interactable button shows as "button (off)", so a change in
                // either shows up in the diff.
                parts.Add(button.enabled && button.interactable ? "button" : "button (off)");
            }
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                string s = "image";
                if (image.sprite != null)
                {
                    // A sprite with an empty name prints as "(picture)".
                    s += " " + (image.sprite.name == "" ? "(picture)" : image.sprite.name);
                }
                // Fill and alpha print only below 1, so full, opaque images stay short.
                if (image.fillAmount < 1)
                {
                    s += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
                }
                if (image.color.a < 1)
                {
                    s += " alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture);
                }
                parts.Add(s);
            }
            var sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.enabled)
            {
                // The colour prints only when it is not white.
                parts.Add("sprite" + (sr.sprite != null ? " " + sr.sprite.name : "") + (sr.color != Color.white ? " " + Fmt(sr.color) : ""));
            }
            var line = go.GetComponent<LineRenderer>();
            if (line != null && line.enabled)
            {
                parts.Add("line " + line.positionCount + " points");
            }
            var arm = go.GetComponent<DragonBones.UnityArmatureComponent>();
            if (arm != null)
            {
                parts.Add("armature " + arm.armatureName);
            }
            if (go.GetComponent<Spine.Unity.SkeletonAnimation>() != null)
            {
                parts.Add("spine");
            }
            var body = go.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                parts.Add(body.bodyType.ToString().ToLowerInvariant() + " body");
            }
            // The position is given only for objects with a collider, a body or a sprite renderer,
            // which is where "move" and "collide" show their effect.
            if (go.GetComponent<Collider2D>() != null || body != null || sr != null)
            {
                parts.Add("at " + Fmt(go.transform.position));
            }
            return parts.Count > 0 ? string.Join(", ", parts) : null;
        }

        /// <summary>
        /// Up to two decimals; z is left out.
        /// </summary>
        static string Fmt(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##}", v.x, v.y);

        static string Fmt(Color c) => string.Format(CultureInfo.InvariantCulture, "rgba {0:0.##} {1:0.##} {2:0.##} {3:0.##}", c.r, c.g, c.b, c.a);

        /// <summary>
        /// Removed keys come first as "-", in the old order. Then, in the new order, added keys
        /// come as "+" and changed values as "~ old =&gt; new". Keys are object paths, so a renamed
        /// or moved object shows as one removal and one addition.
        /// </summary>
        static string Diff(List<KeyValuePair<string, string>> before, List<KeyValuePair<string, string>> after)
        {
            var sb = new StringBuilder();
            var old = new Dictionary<string, string>();
            foreach (var p in before)
            {
                old[p.Key] = p.Value;
            }
            var now = new HashSet<string>(after.Select(p => p.Key));
            foreach (var p in before.Where(p => !now.Contains(p.Key)))
            {
                sb.Append("- " + p.Key + ": " + p.Value + "\n");
            }
            foreach (var p in after)
            {
                if (!old.TryGetValue(p.Key, out var was))
                {
                    sb.Append("+ " + p.Key + ": " + p.Value + "\n");
                }
                else if (was != p.Value)
                {
                    sb.Append("~ " + p.Key + ": " + was + " => " + p.Value + "\n");
                }
            }
            return sb.Length > 0 ? sb.ToString() : "(no change)\n";
        }

        // ---- finding objects ----

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>
        /// The name, the full path, or a path ending after a slash: "Panel/OK" matches
        /// "Canvas/Panel/OK", while "K" does not match "OK".
        /// </summary>
        static bool Matches(GameObject go, string what)
        {
            string path = PathOf(go.transform);
            return go.name == what || path == what || path.EndsWith("/" + what);
        }

        /// <summary>The last active object with that name or path ending.</summary>
        public static GameObject Find(string what)
        {
            // Only active objects are found, and the last in FindObjectsOfType's order wins, the
            // same rule as a button click.
            return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .LastOrDefault(g => g.activeInHierarchy && Matches(g, what));
        }
    }
}
