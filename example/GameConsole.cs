// The console: the player's hands and eyes. One command a line, run between frames:
//   tree [path] · click <path> · type <path> <text> · toggle <path> · tap <path> · drag <path> <path> · back (the phone's back key)
//   scroll <path> <position> (below 0 pulls past the bottom) · copy <text> (text copied in another app) · wait <seconds> · scene · quit
// A path is a hierarchy path as tree prints it ("A/B/C", or its last names "B/C"); "Name[2]" is the third of same-named siblings;
// a name with spaces is written in double quotes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameStart
{
    /// <summary>
    /// Commands reach the game on two threads: a background thread started by the constructor fills
    /// a queue from the input, and Step, called on the frame thread, takes at most one line a frame
    /// and runs it. Run can also be called directly with a line. Commands that can fail throw
    /// ConsoleError, which Run prints instead of stopping the loop.
    /// </summary>
    public sealed class GameConsole
    {
        /// <summary>
        /// Written by the reader thread and drained by Step on the frame thread; the concurrent
        /// queue lets both use it without a lock.
        /// </summary>
        readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        /// <summary>
        /// Set by the reader thread once the input ends; volatile so the frame thread sees the
        /// write.
        /// </summary>
        volatile bool inputClosed;
        /// <summary>
        /// A Time.time deadline set by wait; it starts at 0, so nothing is held back until a wait
        /// runs.
        /// </summary>
        float waitUntil;

        public bool Quit { get; private set; }

        public GameConsole(TextReader input)
        {
            // A background thread, so a ReadLine still blocked on input does not keep the process
            // alive after the loop quits.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Enqueue(line);
                inputClosed = true;
            }) { IsBackground = true };
            reader.Start();
        }

        /// <summary>Runs at most one command a frame; a wait holds the commands back while frames go on.</summary>
        public void Step()
        {
            // Checked before dequeuing, so the lines after a wait stay queued, in order, until the
            // deadline passes.
            if (Time.time < waitUntil) return;
            if (lines.TryDequeue(out string line))
            {
                // Run does not trim by itself, so trimming here lets indented lines and "#"
                // comments be recognised.
                Run(line.Trim());
            }
            else if (inputClosed)
            {
                // Quit is set only when no line could be taken and the input has ended, so lines
                // already queued still run first.
                Quit = true;
            }
        }

        public void Run(string line)
        {
            // Blank lines and lines starting with "#" are skipped before the echo, so they leave
            // no trace in the output.
            if (line.Length == 0 || line.StartsWith("#")) return;
            List<string> args = Split(line);
            string cmd = args[0];
            // The echo comes before the command runs, so whatever the command prints follows the
            // line that caused it.
            Engine.Print("> " + line);
            try
            {
                switch (cmd)
                {
                    case "tree": Tree(args.Count > 1 ? args[1] : null); break;
                    case "click": Click(Need(args, 1)); break;
                    case "type": Type(Need(args, 1), args.Count > 2 ? args[2] : ""); break;
                    case "toggle": Toggle(Need(args, 1)); break;
                    case "tap": Engine.Tap(Need(args, 1)); break;
                    case "drag": Engine.Drag(Need(args, 1), Need(args, 2)); break;
                    case "back": Engine.Key(KeyCode.Escape); break;
                    // Unity's vertical normalized position runs from 0 at the bottom to 1 at the
                    // top, so "scroll List 1" shows the top of the list.
                    case "scroll": Need(args, 1).GetComponent<ScrollRect>().verticalNormalizedPosition = float.Parse(args[2], CultureInfo.InvariantCulture); break;
                    case "copy": Engine.Clipboard = args.Count > 1 ? args[1] : ""; break;
                    // For example, "wait 2.5" at Time.time 10 sets the deadline to 12.5, and Step
                    // runs nothing more until then. The invariant culture makes "2.5" parse the
                    // same under any system locale.
                    case "wait": waitUntil = Time.time + float.Parse(args[1], CultureInfo.InvariantCulture); break;
                    case "scene": Engine.Print("scene " + Engine.ActiveScene); break;
                    case "quit": Quit = true; break;
                    default: Engine.Print("! unknown command " + cmd); break;
                }
            }
            catch (ConsoleError e)
            {
                Engine.Print("! " + e.Message);
            }
        }

        /// <summary>
        /// The error type for a command the player got wrong; Run prints its message after "! ".
        /// </summary>
        sealed class ConsoleError : Exception
        {
            public ConsoleError(string message) : base(message) { }
        }

        /// <summary>
        /// Words are separated by spaces, and double quotes toggle quoting and are dropped. So
        /// "click \"Scroll View/Viewport\"" gives two words. For type, once the command and path
        /// are read, the rest of the line is kept whole as the text.
        /// </summary>
        static List<string> Split(string line)
        {
            List<string> parts = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && line[i] == ' ') i++;
                if (i >= line.Length) break;
                // For example, in `type Name "hello  world"`, the third word is `hello  world`,
                // keeping both inner spaces. Only one pair of surrounding quotes is stripped.
                if (parts.Count == 2 && parts[0] == "type")
                {
                    string rest = line.Substring(i);
                    // The length check keeps a lone `"` as text instead of stripping it to
                    // nothing.
                    parts.Add(rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"' ? rest.Substring(1, rest.Length - 2) : rest);
                    break;
                }
                StringBuilder sb = new StringBuilder();
                bool quoted = false;
                // Quotes may sit inside a word: `a"b c"d` becomes `ab cd`.
                while (i < line.Length && (quoted || line[i] != ' '))
                {
                    if (line[i] == '"') quoted = !quoted;
                    else sb.Append(line[i]);
                    i++;
                }
                parts.Add(sb.ToString());
            }
            return parts;
        }

        /// <summary>
        /// Turns a missing argument or an unmatched path into a ConsoleError, so the command stops
        /// with a printed message.
        /// </summary>
        static GameObject Need(List<string> args, int index)
        {
            if (args.Count <= index) throw new ConsoleError("missing path");
            GameObject go = Find(args[index]);
            if (go == null) throw new ConsoleError("no active object " + args[index]);
            return go;
        }

        // ---- finding objects by path ----

        /// <summary>The first active object, depth first, whose path ends with the given names.</summary>
        public static GameObject Find(string path)
        {
            // A leading "/" anchors the path at a root. "B/C" matches A/B/C, but "/B/C" does not,
            // because A is still above B. Trim also drops a trailing "/".
            bool anchored = path.StartsWith("/");
            string[] names = path.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                GameObject found = Search(root, names, anchored);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Search(GameObject go, string[] names, bool anchored)
        {
            // An inactive object cuts off its whole subtree, so children of hidden panels are
            // never found.
            if (!go.activeInHierarchy) return null;
            if (Matches(go, names, anchored)) return go;
            // The children are copied before the recursion walks them.
            foreach (Transform child in Engine.ChildrenOf(go.transform).ToArray())
            {
                GameObject found = Search(child.gameObject, names, anchored);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Compares names from the last one upwards through the parents. For ["B","C"] against
        /// A/B/C: C matches "C", its parent B matches "B", and t ends at A. An anchored path then
        /// fails, because t is not null.
        /// </summary>
        static bool Matches(GameObject go, string[] names, bool anchored)
        {
            Transform t = go.transform;
            for (int i = names.Length - 1; i >= 0; i--)
            {
                if (t == null || !NameMatches(t, names[i])) return false;
                t = t.parent;
            }
            return !anchored || t == null;
        }

        static bool NameMatches(Transform t, string name)
        {
            // "Item[2]" splits into the name "Item" and index 2. A bracket at position 0, or a
            // bracket holding a non-integer, makes the whole string compare literally.
            int bracket = name.LastIndexOf('[');
            if (bracket > 0 && name.EndsWith("]") && int.TryParse(name.Substring(bracket + 1, name.Length - bracket - 2), out int index))
            {
                return t.name == name.Substring(0, bracket) && SameNameIndex(t) == index;
            }
            return t.name == name;
        }

        /// <summary>
        /// Counts the earlier siblings that share the name. Take children Item, Other, Item, Item:
        /// for the last one, the count reaches 2 before it is met. An object with no parent gets 0.
        /// </summary>
        static int SameNameIndex(Transform t)
        {
            if (t.parent == null) return 0;
            int index = 0;
            foreach (Transform s in Engine.ChildrenOf(t.parent))
            {
                if (s == t) return index;
                if (s.name == t.name) index++;
            }
            return index;
        }

        /// <summary>
        /// The index suffix is added only when a sibling shares the name. Root objects are compared
        /// with the other roots.
        /// </summary>
        static string DisplayName(Transform t)
        {
            IEnumerable<Transform> siblings = t.parent != null ? Engine.ChildrenOf(t.parent) : Engine.Roots().Select(r => r.transform);
            return siblings.Count(s => s.name == t.name) > 1 ? t.name + "[" + SameNameIndex(t) + "]" : t.name;
        }

        /// <summary>
        /// Builds the path from the root down, in the form that tree prints and Find reads.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            List<string> names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, DisplayName(t));
            return string.Join("/", names);
        }

        // ---- the hands ----

        static void Click(GameObject go)
        {
            // Tries a Button first, then a Toggle, and only then pointer-click handlers. A
            // button's onClick is invoked directly, with no pointer event.
            Button button = Engine.ComponentsOf(go).OfType<Button>().FirstOrDefault();
            if (button != null)
            {
                // A disabled button raises an error instead of doing nothing, so the output shows
                // why nothing happened.
                if (!button.IsInteractable()) throw new ConsoleError("button " + go.name + " is not interactable");
                button.onClick.Invoke();
                return;
            }
            UnityEngine.UI.Toggle toggle = Engine.ComponentsOf(go).OfType<UnityEngine.UI.Toggle>().FirstOrDefault();
            if (toggle != null)
            {
                Toggle(go);
                return;
            }
            IPointerClickHandler[] handlers = Engine.ComponentsOf(go).OfType<IPointerClickHandler>().ToArray();
            if (handlers.Length == 0) throw new ConsoleError(go.name + " has nothing to click");
            // Each handler gets its own event, with both pointerPress and pointerEnter set to the
            // clicked object.
            foreach (IPointerClickHandler h in handlers) h.OnPointerClick(new PointerEventData(EventSystem.current) { pointerPress = go, pointerEnter = go });
        }

        static void Toggle(GameObject go)
        {
            UnityEngine.UI.Toggle toggle = Engine.ComponentsOf(go).OfType<UnityEngine.UI.Toggle>().FirstOrDefault();
            if (toggle == null) throw new ConsoleError(go.name + " is no toggle");
            if (!toggle.IsInteractable()) throw new ConsoleError("toggle " + go.name + " is not interactable");
            // An "on" toggle in a group that forbids switching off stays on. This makes the group
            // behave as radio buttons: turning another toggle on is the way to change the choice.
            if (toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff) return;
            toggle.isOn = !toggle.isOn;
        }

        static void Type(GameObject go, string text)
        {
            InputField input = Engine.ComponentsOf(go).OfType<InputField>().FirstOrDefault();
            if (input == null) throw new ConsoleError(go.name + " is no input field");
            if (!input.IsInteractable()) throw new ConsoleError("input " + go.name + " is not interactable");
            // Sets the text, then fires onEndEdit with it, as when the player finishes editing.
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }

        // ---- the eyes ----

        static void Tree(string path)
        {
            StringBuilder sb = new StringBuilder();
            // The begin and end lines frame the whole block. The scene line, and the clipboard
            // line when the clipboard is not empty, come before the objects.
            sb.Append("begin tree").Append(path == null ? "" : " " + path).Append('\n');
            sb.Append("scene ").Append(Engine.ActiveScene).Append('\n');
            if (!string.IsNullOrEmpty(Engine.Clipboard)) sb.Append("clipboard ").Append(Quote(Engine.Clipboard)).Append('\n');
            // With no path, every root is written. Otherwise the found object's subtree is
            // written, after its full path.
            if (path == null)
            {
                foreach (GameObject root in Engine.Roots()) Write(sb, root, 0);
            }
            else
            {
                GameObject go = Find(path);
                if (go == null) sb.Append("! no active object ").Append(path).Append('\n');
                else
                {
                    sb.Append("at ").Append(PathOf(go)).Append('\n');
                    Write(sb, go, 0);
                }
            }
            sb.Append("end tree");
            Engine.Print(sb.ToString());
        }

        static void Write(StringBuilder sb, GameObject go, int depth)
        {
            // An inactive object is skipped along with its whole subtree. Each level indents two
            // spaces, so depth 2 starts after four spaces.
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(DisplayName(go.transform)).Append(Describe(go)).Append('\n');
            foreach (Transform child in Engine.ChildrenOf(go.transform).ToArray()) Write(sb, child.gameObject, depth + 1);
        }

        /// <summary>What an object shows: text, input, toggle, button, image, and the game's scripts on it.</summary>
        public static string Describe(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            // Appends one fragment for each component it recognises, in the order the components
            // are listed. Other components add nothing.
            foreach (Component c in Engine.ComponentsOf(go).ToArray())
            {
                switch (c)
                {
                    case Text t: sb.Append(' ').Append(Quote(t.text)); break;
                    case InputField f: sb.Append(" input=").Append(Quote(f.text)); break;
                    case UnityEngine.UI.Toggle tg: sb.Append(" toggle=").Append(tg.isOn ? "on" : "off").Append(tg.interactable ? "" : "(disabled)"); break;
                    case Button b: sb.Append(b.interactable ? " (button)" : " (button, disabled)"); break;
                    case Image im:
                        if (im.sprite != null) sb.Append(" image=").Append(im.sprite.name);
                        // The fill appears only below 1. For example, 0.456 prints as "0.46".
                        if (im.fillAmount < 1f) sb.Append(" fill=").Append(im.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
                        break;
                    case RawImage raw:
                        if (raw.texture != null) sb.Append(" texture=").Append(raw.texture.width).Append('x').Append(raw.texture.height);
                        break;
                    case Slider s: sb.Append(" slider=").Append(s.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                    case Animator a: if (a.current.Length > 0) sb.Append(" anim=").Append(a.current); break;
                    // Matches only MonoBehaviours from PanelMgr's assembly, that is, the game's
                    // own scripts. It shows the type name in braces and any GUI text lines, joined
                    // by " | ".
                    case MonoBehaviour mb when mb.GetType().Assembly == typeof(PanelMgr).Assembly:
                        sb.Append(" {").Append(mb.GetType().Name).Append('}');
                        IList<string> gui = Engine.GuiTextOf(mb);
                        if (gui != null && gui.Count > 0) sb.Append(" gui=").Append(Quote(string.Join(" | ", gui)));
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Backslashes are escaped first, so the escapes added after them are not doubled. Newlines
        /// become \n so each object stays on one line. null quotes as "".
        /// </summary>
        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"") + "\"";
    }
}
