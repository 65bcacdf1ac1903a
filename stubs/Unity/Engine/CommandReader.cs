// Stand-in for the player's screen and touch: typed commands, one a line, each followed by a frame (headless).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityStandIn
{
    /// <summary>
    /// Commands: tree | click &lt;target&gt; [index] | type &lt;target&gt; &lt;text&gt; | key &lt;key&gt; |
    /// tap &lt;target&gt; | drag &lt;from&gt; &lt;to&gt; | say &lt;text&gt; | wait &lt;seconds&gt; | scene | quit.
    /// A target is the name of an active object (the first in tree order; name[n] the n-th, from 0)
    /// or a path a/b/c; a name with spaces is written in double quotes. Empty lines and lines
    /// starting with # are skipped.
    /// </summary>
    public static class CommandReader
    {
        const int c_dragFrames = 5;

        /// <summary>Reads commands until the input ends or the game quits.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            string t_line;
            while (!Engine.QuitRequested && (t_line = input.ReadLine()) != null)
            {
                t_line = t_line.Trim();
                if (t_line.Length == 0 || t_line.StartsWith("#")) continue;
                if (!Execute(t_line, output)) break;
                output.Flush();
            }
            output.Flush();
        }

        /// <summary>Runs one command and its frame(s); false for quit.</summary>
        static bool Execute(string line, TextWriter output)
        {
            string t_rest = line;
            string t_cmd = NextToken(ref t_rest);
            switch (t_cmd)
            {
                case "quit":
                    return false;
                case "tree":
                    output.Write(Tree());
                    break;
                case "scene":
                    output.WriteLine(SceneManager.GetActiveScene().name);
                    break;
                case "click":
                    Click(NextToken(ref t_rest), t_rest, output);
                    break;
                case "type":
                    {
                        GameObject go = Target(NextToken(ref t_rest), output);
                        if (go == null) break;
                        InputField t_field = go.FindComponent(typeof(InputField)) as InputField;
                        if (t_field == null) output.WriteLine("error: '" + go.name + "' has no InputField");
                        else { t_field.Select(); t_field.text = t_rest; }
                        break;
                    }
                case "key":
                    {
                        Event e = Event.KeyboardEvent(t_rest);
                        if (e == null) { output.WriteLine("error: unknown key '" + t_rest + "'"); break; }
                        Input.s_keysUp.Add(e.keyCode);
                        Event.s_pendingKey = e;
                        break;
                    }
                case "tap":
                    {
                        GameObject go = Target(NextToken(ref t_rest), output);
                        if (go == null) break;
                        Vector3 p = ScreenPoint(go);
                        Mouse(go, p, "OnMouseDown", TouchPhase.Began);
                        Mouse(go, p, "OnMouseUp", TouchPhase.Ended);
                        return true;
                    }
                case "drag":
                    {
                        GameObject t_from = Target(NextToken(ref t_rest), output);
                        GameObject t_to = t_from == null ? null : Target(NextToken(ref t_rest), output);
                        if (t_to == null) break;
                        Vector3 p0 = ScreenPoint(t_from), p1 = ScreenPoint(t_to);
                        Mouse(t_from, p0, "OnMouseDown", TouchPhase.Began);
                        for (int i = 1; i <= c_dragFrames; i++) Mouse(t_from, Vector3.Lerp(p0, p1, (float)i / c_dragFrames), "OnMouseDrag", TouchPhase.Moved);
                        Mouse(t_from, p1, "OnMouseUp", TouchPhase.Ended);
                        return true;
                    }
                case "say":
                    SpeechToText.Say(t_rest);
                    break;
                case "wait":
                    if (!float.TryParse(t_rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float t_sec)) { output.WriteLine("error: wait <seconds>"); break; }
                    Engine.RunFor(t_sec);
                    return true;
                default:
                    output.WriteLine("error: unknown command '" + t_cmd + "' (tree, click, type, key, tap, drag, say, wait, scene, quit)");
                    return true;
            }
            Engine.RunFrame();
            return true;
        }

        static string NextToken(ref string rest)
        {
            rest = rest.TrimStart();
            int t_end;
            string t_tok;
            if (rest.StartsWith("\""))
            {
                t_end = rest.IndexOf('"', 1);
                if (t_end < 0) t_end = rest.Length;
                t_tok = rest.Substring(1, Math.Max(0, t_end - 1));
                t_end = Math.Min(rest.Length, t_end + 1);
            }
            else
            {
                t_end = rest.IndexOfAny(new[] { ' ', '\t' });
                if (t_end < 0) t_end = rest.Length;
                t_tok = rest.Substring(0, t_end);
            }
            rest = rest.Substring(t_end).TrimStart();
            return t_tok;
        }

        /// <summary>Clicks the nearest pointer-click handler (Button, Toggle, ...) at or above the object; a Dropdown takes the index.</summary>
        static void Click(string target, string index, TextWriter output)
        {
            GameObject go = Target(target, output);
            if (go == null) return;
            for (Transform t = go.transform; t != null; t = t.m_parent)
            {
                foreach (Component c in t.gameObject.m_components.ToArray())
                {
                    if (c is Selectable s && !(s is InputField) && !s.IsInteractable()) { output.WriteLine("error: '" + t.name + "' is not interactable"); return; }
                    if (c is Dropdown d)
                    {
                        if (int.TryParse(index, out int i)) d.value = i;
                        else output.WriteLine("error: click <dropdown> <index>");
                        return;
                    }
                    if (c is IPointerClickHandler h)
                    {
                        // As the event system does, an exception in the handler is logged and the game goes on.
                        try { h.OnPointerClick(new PointerEventData(EventSystem.current)); }
                        catch (Exception e) { Debug.LogException(e); }
                        return;
                    }
                }
            }
            output.WriteLine("error: nothing to click at '" + target + "'");
        }

        static GameObject Target(string target, TextWriter output)
        {
            GameObject go = Resolve(target);
            if (go == null) output.WriteLine("error: no active object '" + target + "'");
            return go;
        }

        /// <summary>
        /// The first active object of that name in tree order (else the first whose Text shows that text, as a
        /// user picks one of several like-named buttons by its label), or a path a/b/c of active direct children;
        /// a part name[n] takes the n-th (from 0) such object instead of the first.
        /// </summary>
        static GameObject Resolve(string target)
        {
            if (string.IsNullOrEmpty(target)) return null;
            string[] t_parts = target.Split('/');
            int t_skip = Nth(ref t_parts[0]);
            GameObject go = null;
            foreach (GameObject t_root in Roots())
                if ((go = FindActive(t_root, t_parts[0], ref t_skip)) != null) break;
            if (go == null)
                foreach (GameObject t_root in Roots())
                    if ((go = FindActive(t_root, t_parts[0], ref t_skip, true)) != null) break;
            for (int i = 1; i < t_parts.Length && go != null; i++)
            {
                GameObject t_next = null;
                int t_nth = Nth(ref t_parts[i]);
                foreach (Transform c in go.transform.m_children)
                    if (c.gameObject.name == t_parts[i] && c.gameObject.activeInHierarchy && t_nth-- == 0) { t_next = c.gameObject; break; }
                go = t_next;
            }
            return go;
        }

        /// <summary>Takes a trailing [n] off the name; 0 without one.</summary>
        static int Nth(ref string name)
        {
            int t_open = name.LastIndexOf('[');
            if (t_open < 0 || !name.EndsWith("]") || !int.TryParse(name.Substring(t_open + 1, name.Length - t_open - 2), out int t_n)) return 0;
            name = name.Substring(0, t_open);
            return t_n;
        }

        static GameObject FindActive(GameObject go, string name, ref int skip, bool byText = false)
        {
            if (!go.activeInHierarchy) return null;
            if ((byText ? go.FindComponent(typeof(Text)) is Text t && t.text == name : go.name == name) && skip-- == 0) return go;
            foreach (Transform c in go.transform.m_children.ToArray())
            {
                GameObject t_found = FindActive(c.gameObject, name, ref skip, byText);
                if (t_found != null) return t_found;
            }
            return null;
        }

        static GameObject[] Roots()
        {
            return Engine.s_objects.FindAll(o => o.transform.parent == null).ToArray();
        }

        static Vector3 ScreenPoint(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }

        /// <summary>One frame with the mouse (and the first touch) at the point, sending the mouse message.</summary>
        static void Mouse(GameObject target, Vector3 point, string message, TouchPhase phase)
        {
            Input.s_mousePosition = point;
            Input.s_mouseDown = phase == TouchPhase.Began;
            Input.s_touches = new[] { new Touch { m_position = point, m_phase = phase } };
            Engine.s_mouseMessage = message;
            Engine.s_mouseTarget = target;
            Engine.RunFrame();
        }

        /// <summary>The active hierarchy, two spaces a level, with texts, toggles, inputs (and the focused one), dropdowns, images' sprite names and buttons.</summary>
        static string Tree()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in Roots()) TreeLine(go, 0, sb);
            return sb.ToString();
        }

        static void TreeLine(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_components)
            {
                if (c.m_destroyed) continue;
                if (c is Text t) sb.Append(" \"").Append(Quote(t.text)).Append('"');
                else if (c is InputField f) sb.Append(" [input \"").Append(Quote(f.text)).Append(EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go ? "\", focused]" : "\"]");
                else if (c is Toggle tg) sb.Append(tg.isOn ? " [on]" : " [off]");
                else if (c is Dropdown d) sb.Append(" [dropdown ").Append(d.value).Append(']');
                else if (c is Image im && im.sprite != null && im.sprite.name != "") sb.Append(" [image ").Append(im.sprite.name).Append(']');
                else if (c is Button b) sb.Append(b.IsInteractable() ? " [button]" : " [button, not interactable]");
            }
            sb.Append('\n');
            foreach (Transform c in go.transform.m_children.ToArray()) TreeLine(c.gameObject, depth + 1, sb);
        }

        static string Quote(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\""); }
    }
}
