// The Player's commands: drive the app as a person would (click, type, key, wait, show, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Player
{
    /// <summary>
    /// Holds no state except QuitCommanded. Each Execute call parses one script line, acts on the
    /// scene through Engine and the components' own handlers, and returns a text reply. The reply
    /// is empty when there is nothing to report.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Becomes true when a quit or exit line runs and stays true until Reset clears it. Execute
        /// sets it before calling Application.Quit, so it already reads true whatever Quit does in
        /// this process.
        /// </summary>
        public static bool QuitCommanded { get; private set; }

        // For tests that start the program anew in one process.
        public static void Reset() { QuitCommanded = false; }

        /// <summary>
        /// Returns an empty string for a null, blank or "#" line; otherwise returns the reply of
        /// the command the first word names. The verb is matched case-insensitively, and the rest
        /// of the line is trimmed and passed on whole: "  Click   OK " gives the verb "click" and
        /// the rest "OK". An exception thrown by any command is logged and turned into "error: "
        /// plus its message, so a command's failure becomes its reply.
        /// </summary>
        public static string Execute(string line)
        {
            if (line == null) return "";
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return "";
            int sp = line.IndexOf(' ');
            // With no space, the whole line is the verb and the rest is empty, so a bare "quit" or
            // "show" works, and "show" then lists everything.
            string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "click": return Click(rest);
                    case "type": return TypeText(rest);
                    case "key": return Key(rest);
                    case "tap": return Tap(rest);
                    case "wait": return Wait(rest);
                    case "show": return Show(rest);
                    case "quit":
                    case "exit":
                        QuitCommanded = true;
                        // The flag is set first, so a caller that checks QuitCommanded after the
                        // reply sees it even if Quit returns.
                        Application.Quit();
                        return "bye";
                    default:
                        // The unknown verb is echoed back lowercased, followed by a summary of the
                        // accepted forms.
                        return "unknown command: " + verb + " (click <object or shown text>, type <object> <text>, key <KeyCode>, tap <x> <y> | tap <object>, wait <seconds>, show [text], quit)";
                }
            }
            catch (Exception e)
            {
                // The stack goes to the log; the caller only gets the message in the reply.
                Debug.LogException(e);
                return "error: " + e.Message;
            }
        }

        /// <summary>
        /// Trims, then strips one pair of surrounding double quotes: "\"Play Now\"" becomes Play
        /// Now, and "\"\"" becomes the empty string. A lone quote, or a quote at one end only, is
        /// returned trimmed but otherwise unchanged. Inner quotes are kept.
        /// </summary>
        static string Unquote(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
            return s;
        }

        // ---- click ----
        static string Click(string target)
        {
            // Quotes let a target with spaces, or one that starts like another word, be passed as
            // a single string.
            target = Unquote(target);
            if (target.Length == 0) return "usage: click <object>";
            // "<object>#<n>": the n-th of several objects with that name or path, in the order show lists them.
            List<GameObject> found = Engine.FindAll(target);
            // A "#n" suffix is read only when the full target names nothing. For "Button#2",
            // FindAll("Button#2") is empty, hash is 6 and nth is 2. NumberStyles.None rejects
            // signs and spaces, and nth must be positive, so "#0", "#-1" and a target starting
            // with "#" never take this path.
            int hash = target.LastIndexOf('#'), nth;
            if (found.Count == 0 && hash > 0 && int.TryParse(target.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth) && nth > 0)
            {
                List<GameObject> all = Engine.FindAll(target.Substring(0, hash));
                // Filtering AllActiveObjects by membership keeps the order that show prints, so a
                // number read off show's output picks the same object. Matches that are not in the
                // active list are dropped.
                List<GameObject> listed = Engine.AllActiveObjects().FindAll(all.Contains);
                // When fewer than n objects are listed, the code falls through, and the whole
                // "Button#2" is then looked up as shown text.
                if (listed.Count >= nth) return ClickObject(listed[nth - 1]) ? Clicked(listed[nth - 1]) : "not clickable: " + target;
            }
            if (found.Count == 0)
            {
                // What a person sees: the clickable object that shows this text (a tile by its title, a button by its label).
                GameObject shown = ClickableShowing(target);
                if (shown == null) return "no such object: " + target;
                found.Add(shown);
            }
            // Matches are tried in FindAll order. The first one that has any handler is clicked,
            // and later matches are not touched.
            foreach (GameObject go in found)
            {
                if (ClickObject(go)) return Clicked(go);
            }
            return "not clickable: " + target;
        }

        static string Clicked(GameObject go)
        {
            // After a click, 0.1 seconds go to Engine.RunFor before the reply, so the next script
            // line follows that run. The reply names the object by the path PathOf builds.
            Engine.RunFor(0.1f);
            return "clicked " + Engine.PathOf(go);
        }

        // The nearest clickable object at or above an object whose text is the given one; objects on a faded-out
        // canvas group (alpha 0: pooled or hidden) are skipped.
        static GameObject ClickableShowing(string text)
        {
            // Compares each active object's text to the target exactly, with case and spaces
            // counted. It returns the first match that has a usable clickable object at or above
            // it. A button's label child matches here, and the climb reaches the Button on its
            // parent.
            foreach (GameObject go in Engine.AllActiveObjects())
            {
                if (TextOf(go) != text) continue;
                for (Transform t = go.transform; t != null; t = t.parent)
                {
                    // Objects with no pointer handler and no SimulateClick, such as a label's own
                    // Text, are passed over, and the climb goes on to the parent.
                    if (!IsClickable(t.gameObject)) continue;
                    CanvasGroup group = t.GetComponent<CanvasGroup>();
                    // The first clickable object ends the climb either way. If it carries a canvas
                    // group at alpha 0, this text object is dropped and the scan moves on to the
                    // next object rather than looking further up.
                    if (group != null && group.alpha <= 0f) break;
                    return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts a component as clickable if it implements any of the three pointer interfaces, or
        /// if reflection finds a public, parameterless instance method named SimulateClick. Null
        /// entries fail the interface tests and are guarded before the reflection call.
        /// </summary>
        static bool IsClickable(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler) return true;
                if (c != null && c.GetType().GetMethod("SimulateClick", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null) != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when at least one handler or SimulateClick was called. The three passes run
        /// every down handler, then every up handler, then the clicks, so every component sees the
        /// down phase before any up. Exceptions from the pointer handlers are not caught here and
        /// reach Execute's catch. SimulateClick failures are logged and still count as a click.
        /// </summary>
        static bool ClickObject(GameObject go)
        {
            bool clicked = false;
            // As a touch does: pointer down, then up, then the click.
            foreach (Component c in go.GetComponents<Component>())
            {
                IPointerDownHandler down = c as IPointerDownHandler;
                if (down != null)
                {
                    // Each handler gets a fresh PointerData, so changes one handler makes to its
                    // event are not seen by the next.
                    down.OnPointerDown(PointerData(go));
                    clicked = true;
                }
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                IPointerUpHandler up = c as IPointerUpHandler;
                if (up != null)
                {
                    up.OnPointerUp(PointerData(go));
                    clicked = true;
                }
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c == null) continue;
                IPointerClickHandler h = c as IPointerClickHandler;
                if (h != null)
                {
                    // Unlike the down and up events from PointerData, the click event also sets
                    // clickCount to 1.
                    PointerEventData data = new PointerEventData(EventSystem.current);
                    data.button = PointerEventData.InputButton.Left;
                    data.clickCount = 1;
                    data.pointerPress = go;
                    h.OnPointerClick(data);
                    clicked = true;
                    // A component that handles clicks through the interface is not also sent
                    // SimulateClick.
                    continue;
                }
                MethodInfo simulate = c.GetType().GetMethod("SimulateClick", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (simulate != null)
                {
                    // Reflection wraps an exception thrown inside SimulateClick in a
                    // TargetInvocationException. The inner exception is logged, and the remaining
                    // components still run.
                    try { simulate.Invoke(c, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    clicked = true;
                }
            }
            return clicked;
        }

        /// <summary>
        /// Builds the shared event for the down and up passes: left button, with pointerPress set
        /// to the clicked object.
        /// </summary>
        static PointerEventData PointerData(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.pointerPress = go;
            return data;
        }

        // ---- type ----
        static string TypeText(string rest)
        {
            // A quoted first part is taken as the object name, up to the next quote: `type "Login
            // Input" hello world` types "hello world" into Login Input. An unclosed quote returns
            // the usage text. Without quotes, the longest run of leading words that names an
            // object wins, and the remaining words are the text.
            if (rest.Length == 0) return "usage: type <object> <text>";
            string name, text;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) return "usage: type <object> <text>";
                name = rest.Substring(1, end - 1);
                // The text after the closing quote is trimmed and may be quoted itself. Unquote
                // drops that pair, so `type "A" ""` types an empty string into A.
                text = rest.Substring(end + 1).Trim();
                return TypeInto(name, Unquote(text));
            }
            string[] words = rest.Split(' ');
            // For "Panel Input abc def", the loop tries "Panel Input abc", then "Panel Input",
            // then "Panel". Stopping at k = 1 always leaves at least one word as text.
            for (int k = words.Length - 1; k >= 1; k--)
            {
                name = string.Join(" ", words, 0, k);
                text = string.Join(" ", words, k, words.Length - k);
                if (Engine.FindAll(name).Count > 0) return TypeInto(name, Unquote(text));
            }
            // A lone word that names an object types the empty string into it.
            if (words.Length == 1 && Engine.FindAll(words[0]).Count > 0) return TypeInto(words[0], "");
            // Only the first word is reported, even when the whole rest was meant as one name.
            return "no such object: " + words[0];
        }

        /// <summary>
        /// Tries every object FindAll gives for the name, in order. The first slider that takes the
        /// number, or the first object with a text component, is changed; the rest are skipped.
        /// </summary>
        static string TypeInto(string name, string text)
        {
            foreach (GameObject go in Engine.FindAll(name))
            {
                // A slider takes the typed number as its value, as a drag to it would.
                UnityEngine.UI.Slider slider = go.GetComponent<UnityEngine.UI.Slider>();
                float number;
                // Parses with the invariant culture, so "0.5" works and "0,5" does not. Text that
                // is not a number falls through from a slider to the text-component path.
                if (slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    slider.value = number;
                    Engine.RunFor(0.05f);
                    // The reply reads slider.value after the run, so it shows the value the slider
                    // kept. A Slider clamps to its min and max, so typing 5 into a 0..1 slider
                    // reports 1.
                    return "set " + Engine.PathOf(go) + " to " + slider.value.ToString(CultureInfo.InvariantCulture);
                }
                Component field = TextComponent(go);
                if (field == null) continue;
                PropertyInfo p = field.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                // TextComponent only returns components whose text is a writable string, so p is
                // found here. The text is set first, then onValueChanged and onEndEdit fire with
                // it, in the order one edit and then leaving the field would. Components with
                // neither event just get their text set.
                p.SetValue(field, text);
                InvokeEvent(field, "onValueChanged", text);
                InvokeEvent(field, "onEndEdit", text);
                Engine.RunFor(0.05f);
                return "typed into " + Engine.PathOf(go);
            }
            return "not a text field: " + name;
        }

        // An input field first (a component with onEndEdit), else any component with a settable string text.
        static Component TextComponent(GameObject go)
        {
            // Ignores components whose text is not a writable string. Among the rest, the first
            // with an onEndEdit member is returned at once; otherwise the first one seen is
            // returned. For an InputBox from the lobby code, this picks the InputField on the
            // object, not its child label.
            Component any = null;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c == null) continue;
                PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                if (p == null || p.PropertyType != typeof(string) || !p.CanWrite) continue;
                if (Member(c, "onEndEdit") != null) return c;
                if (any == null) any = c;
            }
            return any;
        }

        /// <summary>
        /// Reads a public instance property of that name, skipping indexers; failing that, a public
        /// field; otherwise returns null. It is used both to detect onEndEdit and to fetch an event
        /// to fire.
        /// </summary>
        static object Member(object target, string name)
        {
            Type t = target.GetType();
            PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target);
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public);
            return f != null ? f.GetValue(target) : null;
        }

        static void InvokeEvent(object target, string name, string value)
        {
            object ev = Member(target, name);
            if (ev == null) return;
            // Only events with an Invoke(string) overload, such as string UnityEvents, are fired.
            // Anything else is skipped without a reply.
            MethodInfo invoke = ev.GetType().GetMethod("Invoke", new[] { typeof(string) });
            if (invoke == null) return;
            // A listener's exception is logged, and TypeInto still fires the next event.
            try { invoke.Invoke(ev, new object[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---- key, wait ----
        static string Key(string rest)
        {
            KeyCode key;
            // Names match case-insensitively, so "escape" gives Escape. Enum.TryParse also accepts
            // plain numbers; IsDefined turns away a number that is no KeyCode and reports it as an
            // unknown key.
            if (!Enum.TryParse(rest.Trim(), true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) return "unknown key: " + rest;
            Engine.PressKey(key);
            // Each frame (key down, then key up) lasts longer than a fixed step, so FixedUpdate sees the key too.
            for (int i = 0; i < 2; i++)
            {
                // Before each Step, the thread sleeps in real time for just over one fixed step.
                // With fixedDeltaTime 0.02, each sleep is 22 ms, so one key costs about 44 ms of
                // wall time plus the two steps.
                System.Threading.Thread.Sleep((int)(Time.fixedDeltaTime * 1000f) + 2);
                Engine.Step();
            }
            return "pressed " + key;
        }

        // ---- tap: the pointer moves to a screen point (pixels from the bottom left) or over an object on screen (the first
        // of that name the main camera sees), then Mouse0 is pressed there ----
        static string Tap(string rest)
        {
            // Exactly two numbers make a screen point. Anything else, including "10 20 30", is
            // treated as an object name after Unquote.
            string[] xy = rest.Trim().Split(' ');
            float x, y;
            Vector3 point = Vector3.zero;
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                point = new Vector3(x, y, 0f);
            }
            else
            {
                GameObject target = null;
                // With no main camera, the loop gets an empty list and ends in the usage reply.
                foreach (GameObject go in Camera.main == null ? new List<GameObject>() : Engine.FindAll(Unquote(rest)))
                {
                    point = Camera.main.WorldToScreenPoint(go.transform.position);
                    // The first match whose projected x and y fall inside the screen rectangle,
                    // edges included, wins. point is overwritten for each candidate but only used
                    // once a target is found.
                    if (point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height)
                    {
                        target = go;
                        break;
                    }
                }
                if (target == null) return "usage: tap <x> <y> | tap <object on screen>: no such object on screen: " + rest;
            }
            // The pointer position is set before Key("Mouse0"), so the press happens there. Key's
            // own reply is dropped, and the coordinates in the reply are rounded: 120.6 becomes
            // "121".
            Input.mousePosition = new Vector3(point.x, point.y, 0f);
            Key("Mouse0");
            return "tapped " + point.x.ToString("0", CultureInfo.InvariantCulture) + "," + point.y.ToString("0", CultureInfo.InvariantCulture);
        }

        static string Wait(string rest)
        {
            float seconds;
            // Rejects negative values and text that is not an invariant-culture number. "wait 1.5"
            // hands 1.5 seconds to Engine.RunFor and replies with an empty string.
            if (!float.TryParse(rest.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) return "usage: wait <seconds>";
            Engine.RunFor(seconds);
            return "";
        }

        // ---- show ----
        // With a filter, only the lines that contain it.
        static string Show(string filter)
        {
            // The scene line always comes first and is never filtered out.
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(SceneManager.GetActiveScene().name);
            foreach (GameObject go in Engine.AllActiveObjects())
            {
                // Each active object gives one line: its path, then ": " and its text if it has
                // any, then " (hidden)" if Faded. Carriage returns are dropped and line feeds are
                // written as a backslash-n, so each object stays on one line.
                string line = Engine.PathOf(go);
                string text = TextOf(go);
                if (text != null) line += ": " + text.Replace("\r", "").Replace("\n", "\\n");
                if (Faded(go)) line += " (hidden)";
                // The filter matches the whole built line, ignoring case. "show hidden" lists the
                // faded objects, and "show OK" finds both paths and texts containing it.
                if (filter.Length > 0 && line.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
                sb.Append('\n').Append(line);
            }
            return sb.ToString();
        }

        // On a canvas group faded out (alpha 0), its own or a parent's: in the scene but not seen.
        static bool Faded(GameObject go)
        {
            // Checks the object itself first, then every parent. A group at alpha 0 or below
            // anywhere up the chain counts, whereas the click-by-text search only looks at the
            // clickable object's own group.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-null string from a public, readable, non-indexed property named
        /// text on the object's components, in component order. "Text" is used only when a
        /// component has no "text" property. A getter that throws is ignored, and the next
        /// component is tried.
        /// </summary>
        static string TextOf(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c == null) continue;
                PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public) ?? c.GetType().GetProperty("Text", BindingFlags.Instance | BindingFlags.Public);
                if (p == null || p.PropertyType != typeof(string) || !p.CanRead || p.GetIndexParameters().Length > 0) continue;
                try
                {
                    string s = (string)p.GetValue(c);
                    if (s != null) return s;
                }
                catch (Exception) { }
            }
            // A web view shows the page it loaded.
            foreach (Component c in go.GetComponents<Component>())
            {
                // Only when no component gives text does a web view component's Url count as the
                // shown text. A null result means show prints the path alone.
                if (c != null && c.GetType().Name == "UniWebView")
                {
                    PropertyInfo url = c.GetType().GetProperty("Url", BindingFlags.Instance | BindingFlags.Public);
                    if (url != null) return (string)url.GetValue(c);
                }
            }
            return null;
        }
    }
}
