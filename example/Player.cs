// The player's side: one typed command a line, the frames between, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WhiteHoleExample
{
    /// <summary>
    /// Holds no state of its own: every command acts on Runtime's frames, keys and objects, or on
    /// the scripts' static instances.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Program prints this at start, and Do prints it as the error for an unknown first word.
        /// </summary>
        public const string Help = "commands: wait S | tap TYPE.METHOD [N] | touch X Y | drag X Y | release | key escape [S] | popup [ACTION] | show | quit";

        // Builds the first scene and runs the frames that open the lobby.
        public static void Start()
        {
            // The builders for the lobby, select and game scenes are registered before the first
            // scene is built and stepped, because C_Loading's Start loads the lobby by name.
            Runtime.Reset();
            Scenes.Register();
            Runtime.sceneName = Scenes.First;
            Runtime.Build(Scenes.BuildFirst);
            Wait(2 * Runtime.FrameTime);
        }

        /// <summary>
        /// Turns seconds into a whole number of frames by rounding. For example, 2.5 frame-times
        /// rounds to 2 steps, because Math.Round rounds halves to even. Zero or negative seconds
        /// run no frame.
        /// </summary>
        public static void Wait(float seconds)
        {
            // Stops early once Runtime.quit is set, so a command never steps past the end of the
            // run.
            for (int i = (int)Math.Round(seconds / Runtime.FrameTime); i > 0 && !Runtime.quit; i--) Runtime.Step();
        }

        // Runs one command; a wrong command or name prints a short error.
        public static void Do(string line)
        {
            // A null separator splits on any whitespace, and empty entries are dropped, so extra
            // spaces between words are harmless.
            var w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            // A missing argument raises IndexOutOfRangeException at w[1], and a bad number raises
            // FormatException; the handler below prints both as errors, along with the
            // ArgumentExceptions the commands throw.
            try
            {
                switch (w[0])
                {
                    case "wait": Wait(Num(w[1])); break;
                    // N defaults to 0, which picks the first matching script.
                    case "tap": Tap(w[1], w.Length > 2 ? int.Parse(w[2]) : 0); break;
                    case "touch": Pointer<IPointerDownHandler>(w, (h, e) => h.OnPointerDown(e)); break;
                    case "drag": Pointer<IDragHandler>(w, (h, e) => h.OnDrag(e)); break;
                    case "release": Pointer<IPointerUpHandler>(w, (h, e) => h.OnPointerUp(e)); break;
                    case "key":
                        if (w[1] != "escape") throw new ArgumentException("unknown key " + w[1]);
                        // Escape stays held for the given seconds, or for one frame by default.
                        // Then every held key is cleared.
                        Runtime.keys.Add(KeyCode.Escape); Wait(w.Length > 2 ? Num(w[2]) : Runtime.FrameTime); Runtime.keys.Clear();
                        break;
                    case "popup":
                        // Acts on the most recently shown popup. Action words are joined back with
                        // single spaces, and Press gets null when no action is given.
                        var popup = MNPopup.shown.LastOrDefault() ?? throw new ArgumentException("no popup on show");
                        if (!popup.Press(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null)) throw new ArgumentException("no such action");
                        break;
                    case "show": Runtime.Print(Show()); break;
                    case "quit": Application.Quit(); break;
                    default: throw new ArgumentException(Help);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                // Other exception types are not caught here and leave Do.
                Runtime.Print("error: " + e.Message);
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same on every machine locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // Presses the button bound to METHOD of the N-th active TYPE script, as a click would.
        static void Tap(string target, int n)
        {
            // Exactly one dot is allowed, so only a short type name followed by a method name is
            // accepted.
            var parts = target.Split('.');
            if (parts.Length != 2) throw new ArgumentException("tap TYPE.METHOD [N]");
            // Matches the runtime type's short name. ElementAtOrDefault gives null when N is past
            // the last match, and that null becomes the error.
            var script = Runtime.Find<MonoBehaviour>().Where(m => m.GetType().Name == parts[0]).ElementAtOrDefault(n)
                ?? throw new ArgumentException("no active " + parts[0] + " " + n);
            var method = script.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance)
                ?? throw new ArgumentException("no method " + target);
            // Each parameter is passed its declared default value. An exception thrown inside the
            // method is printed with its inner exception and does not end the run.
            try { method.Invoke(script, method.GetParameters().Select(p => p.DefaultValue).ToArray()); }
            catch (TargetInvocationException e) { Runtime.Print("Exception: " + e.InnerException); }
        }

        // Pointer events on the scene's joystick, X and Y measured from its centre.
        static void Pointer<T>(string[] w, Action<T, PointerEventData> send)
        {
            // T is the handler interface, and the first object Runtime.Find yields for it is used.
            var stick = Runtime.Find<T>().FirstOrDefault() ?? throw new ArgumentException("no joystick in this scene");
            // Read by reflection because T is only the interface. The stick's type must have a
            // public field named joyStickCenter.
            var center = (GameObject)stick.GetType().GetField("joyStickCenter").GetValue(stick);
            // Both X and Y are needed; with fewer words the offset is zero. For example, with the
            // centre at (0, -6), "drag 2 -1" sends (2, -7).
            var offset = w.Length > 2 ? new Vector2(Num(w[1]), Num(w[2])) : Vector2.zero;
            // Exceptions from the handler are printed in full. ArgumentExceptions go on to Do,
            // which prints them as errors.
            try { send(stick, new PointerEventData { position = (Vector2)center.transform.position + offset }); }
            catch (Exception e) when (!(e is ArgumentException)) { Runtime.Print("Exception: " + e); }
        }

        /// <summary>
        /// Adding 360 before the modulo keeps the angle in 0–360. For example, (0, -1) gives atan2
        /// -90, then 270, then "270°".
        /// </summary>
        static string Angle(Vector3 p) => $"{(Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg + 360) % 360:F0}°";

        // The screen as text.
        public static string Show()
        {
            var o = new List<string> { $"scene: {Runtime.sceneName} ({C_Scene.instance.scene}), timeScale {Time.timeScale}, coins {C_Data.instance.Coin}" };
            var active = Runtime.Objects().Where(g => g.activeInHierarchy).ToList();
            // Counts as an open panel only when its x scale exceeds 0.01, so panels shrunk to zero
            // stay out of the list.
            var panels = active.Where(g => Regex.IsMatch(g.name, "(?i)popup|^rateUs$|^setting$") && g.transform.localScale.x > 0.01f).Select(g => g.name);
            o.Add("panels: " + string.Join(", ", panels.Concat(MNPopup.shown.Select(p => $"[{p.title}: {p.message}]"))));
            foreach (var g in active)
            {
                var text = g.GetComponent<Text>();
                // Text whose alpha is below 0.5 is marked dim.
                if (text != null && text.text != "") o.Add($"  {g.name}: {text.text}{(text.color.a < 0.5f ? " (dim)" : "")}");
                var mesh = g.GetComponent<TextMesh>();
                if (mesh != null && mesh.text != "") o.Add($"  {g.name}: {mesh.text}");
            }
            foreach (var ui in Runtime.Find<MonoBehaviour>().Where(m => m is UI_Lobby || m is UI_Game))
            {
                var (sound, music) = ui is UI_Lobby lobby ? (lobby.sound, lobby.music) : (((UI_Game)ui).sound, ((UI_Game)ui).music);
                o.Add($"sound icon: {sound.sprite?.name}, music icon: {music.sprite?.name}");
            }
            var source = C_Sound.instance.musicSource;
            // Shows a clip name only while the music is playing and not paused.
            o.Add($"music: {(source.isPlaying && !source.isPaused ? source.clip?.name : "none")}");
            if (Runtime.Find<UI_LobbyJoyStick>().FirstOrDefault() is UI_LobbyJoyStick dial)
                o.Add($"dial: {dial.joyStickCenter.transform.eulerAngles.z:F0}°, lit: {string.Join(", ", new[] { dial.start, dial.facebook, dial.setting }.Where(i => i.sprite != null && i.sprite.name.EndsWith("On")).Select(i => i.name))}");
            // Each section appears only while its scene's static instance is set.
            if (C_Select.instance != null)
                o.Add($"preview: {C_Select.instance.currentShowUnit.name}, select enemies: {C_Select.instance.enemyList.Count(e => e.activeSelf)}");
            if (C_Game.instance != null)
            {
                var game = C_Game.instance;
                o.Add($"phase {game.gameEnum}, stage {game.Stage}, time {game.Time:F1}, count {game.Count}, sub-units CHAIN x{game.ChainNumber} SPLASH x{game.SplashNumber} GUIDE x{game.GuideNumber} NOCKBACK x{game.NockbackNumber}");
                o.Add($"unit at {Angle(game.unit.transform.position)}");
                // Distinct keeps one line per object even if the list holds it twice. The distance
                // is the xy length from the world origin.
                foreach (var e in game.enemyList.Where(e => e.activeSelf).Distinct())
                    o.Add($"  enemy at {Angle(e.transform.position)}, {((Vector2)e.transform.position).magnitude:F1} out");
                foreach (var i in game.itemList.Where(i => i.activeSelf).Distinct())
                    o.Add($"  item {i.GetComponent<Item>().itemName} at {Angle(i.transform.position)}, {((Vector2)i.transform.position).magnitude:F1} out");
            }
            return string.Join("\n", o);
        }
    }
}
