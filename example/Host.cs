// The console host: builds a scene, then plays typed commands (wait, click, drag, screen, show, quit) against it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Runs one command at a time against one scene; each command's log lines and reply go to the
    /// console in that order.
    /// </summary>
    public static class Host
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            // Any name other than Basics or Sequences builds the game scene, and no argument picks
            // it too.
            string scene = args.Length > 0 ? args[0] : "Game";
            if (scene == "Basics") DemoScenes.BuildBasics();
            else if (scene == "Sequences") DemoScenes.BuildSequences();
            else GameScene.Build();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so a command file can hold
                // notes. Every other line is echoed first, so a transcript shows the command above
                // its reply.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // quit stops here, before Execute, so the quit case in Run is reached only when
                // Execute is called directly.
                if (line == "quit") break;
                Execute(line);
            }
            return 0;
        }

        /// <summary>Runs one typed command. The log lines it causes are already on the console as they happen; its own
        /// output follows them. Returns both, log lines first.</summary>
        public static string Execute(string line)
        {
            // Only log lines past this count belong to this command.
            int logs = Debug.Lines.Count;
            foreach (GameObject go in Engine.Objects)
            {
                // Starting from roots only, each enabled AnimClip is reached once and synced
                // before the command reads or changes the scene.
                if (go.transform.parent == null) foreach (AnimClip clip in go.GetComponentsInChildren<AnimClip>()) if (clip.enabled) clip.Sync();
            }
            string output;
            // A failing command, such as a bad number or a missing DX, becomes an error line and
            // the loop keeps reading.
            try { output = Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { output = "error: " + e.Message + "\n"; }
            Console.Write(output);
            var all = new StringBuilder();
            for (int i = logs; i < Debug.Lines.Count; i++) all.Append(Debug.Lines[i]).Append('\n');
            return all.Append(output).ToString();
        }

        static string Run(string[] w)
        {
            // A missing argument becomes "". Find then looks for that name, and float.Parse
            // rejects it, so wait with no argument ends as an error line.
            string arg = w.Length > 1 ? w[1] : "";
            switch (w.Length == 0 ? "" : w[0])
            {
                case "wait":
                    // The invariant culture makes "0.5" parse the same in every locale. Engine.Run
                    // rounds to whole frames, so 0.5 s at 60 fps is 30 steps.
                    Engine.Run(float.Parse(arg, Inv));
                    return "time " + Time.time.ToString("0.00", Inv) + " s\n";
                case "click":
                {
                    GameObject go = Find(arg);
                    if (go == null) return "no object named " + arg + "\n";
                    string refused = PlayerInput.Tap(go);
                    return refused == null ? "clicked " + go.name + "\n" : "refused: " + refused + "\n";
                }
                case "drag":
                {
                    GameObject go = Find(arg);
                    if (go == null) return "no object named " + arg + "\n";
                    // With no DX, w[2] throws and Execute reports it as an error.
                    string refused = PlayerInput.Drag(go, float.Parse(w[2], Inv));
                    return refused == null ? "dragged " + go.name + " by " + w[2] + "\n" : "refused: " + refused + "\n";
                }
                case "screen": return Screen();
                case "show":
                {
                    GameObject go = Find(arg);
                    return go == null ? "no object named " + arg + "\n" : Show(go);
                }
                case "quit": return "";
                default: return "unknown command: " + string.Join(" ", w) + " (wait S, click NAME, drag NAME DX, screen, show NAME, quit)\n";
            }
        }

        /// <summary>Every live scene object in hierarchy order, leaving out the prefab templates.</summary>
        static List<GameObject> Ordered()
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (Transform child in t) Walk(child);
            }
            foreach (GameObject go in Engine.Objects)
            {
                // The GameScene.Holder and GameScene.Assets roots and everything under them are
                // skipped, so Find never returns a template.
                if (go.transform.parent == null && !ReferenceEquals(go, GameScene.Holder) && !ReferenceEquals(go, GameScene.Assets)) Walk(go.transform);
            }
            return list;
        }

        /// <summary>Finds an object by its exact name, else by its name without "(Clone)"; among several, the first one
        /// active in hierarchy. NAME#k takes the k-th match in hierarchy order (e.g. GalleryItemButton#3).</summary>
        public static GameObject Find(string name)
        {
            // hash > 0 keeps a name that starts with '#' whole, and a suffix that is not a number
            // stays part of the name. X#0 or a negative k strips the suffix but falls back to the
            // default pick on X.
            int pick = 0, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out pick)) name = name.Substring(0, hash);
            List<GameObject> all = Ordered();
            List<GameObject> found = all.FindAll(g => g.name == name);
            // The "(Clone)" fallback is used only when no name matches exactly.
            if (found.Count == 0) found = all.FindAll(g => g.name.Replace("(Clone)", "") == name);
            // k counts from 1. A k past the number of matches gives null, even when other matches
            // exist.
            if (pick > 0) return pick <= found.Count ? found[pick - 1] : null;
            // The first active match, else the first inactive one, else null.
            return found.Find(g => g.activeInHierarchy) ?? found.FirstOrDefault();
        }

        #region screen
        /// <summary>What a player would see: texts, buttons (with their state), toggles and animator states of objects
        /// active in hierarchy, leaving out what a disabled Canvas, a transparent CanvasGroup or a zero scale hides.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.transform.parent == null) Walk(go.transform, 0, 1f, sb);
            }
            return sb.Length == 0 ? "(nothing visible)\n" : sb.ToString();
        }

        static void Walk(Transform t, int depth, float alpha, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            // An inactive object, or one with zero x or y scale, hides its whole subtree.
            if (!go.activeSelf || t.localScale.x == 0 || t.localScale.y == 0) return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return;
            var group = go.GetComponent<CanvasGroup>();
            // Enabled group alphas multiply down the tree: 0.5 under 0.5 gives 0.25. A disabled
            // group counts as 1.
            if (group != null && group.enabled) alpha *= group.alpha;
            if (alpha < 0.01f || PlayerInput.OffScreen(t as RectTransform)) return;
            string line = Describe(go);
            // Two spaces per described ancestor.
            if (line != null) sb.Append(' ', 2 * depth).Append(line).Append('\n');
            // The children of an erased match grid are not listed.
            if (go.GetComponent<GameChoiceScrollMatchGrid>()?.IsErased == true) return;
            foreach (Transform child in t)
            {
                // A LevelNode's Path child is left out because PathState already reports it on the
                // node's line. Depth grows only under an object that printed a line, so containers
                // that describe nothing add no indent.
                if (!(child.name == "Path" && go.GetComponent<LevelNode>() != null)) Walk(child, line != null ? depth + 1 : depth, alpha, sb);
            }
        }

        /// <summary>
        /// Looks at direct children only and takes the first active one with a TMP_Text.
        /// </summary>
        static TMP_Text LabelOf(GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                var text = child.GetComponent<TMP_Text>();
                if (text != null && child.gameObject.activeSelf) return text;
            }
            return null;
        }

        static string Describe(GameObject go)
        {
            var parts = new List<string>();
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            if (button != null || toggle != null)
            {
                TMP_Text label = LabelOf(go);
                string s = "[" + go.name + "]";
                if (label != null && label.enabled && label.text != "" && label.transform.localScale.x != 0 && label.gameObject.activeSelf) s += " " + label.text;
                if (toggle != null) s += toggle.isOn ? " (on)" : " (off)";
                // Only the first state that applies is shown: disabled before no input before
                // covered.
                if (!(button != null ? button.interactable : toggle.interactable)) s += " (disabled)";
                else if (PlayerInput.Reach(go, true) != null) s += " (no input)";
                else if (PlayerInput.Cover(go) != null) s += " (covered)";
                var node = go.GetComponent<LevelNode>();
                if (node != null) s += " " + node.Status + PathState(node);
                parts.Add(s);
            }
            var text = go.GetComponent<TMP_Text>();
            // A text already shown as its parent button's or toggle's label is not repeated on its
            // own line.
            bool isLabel = go.transform.parent != null && (go.transform.parent.GetComponent<Button>() != null || go.transform.parent.GetComponent<Toggle>() != null)
                && LabelOf(go.transform.parent.gameObject) == text;
            // Newlines are escaped so each object stays on one line.
            if (text != null && text.enabled && text.text != "" && !isLabel) parts.Add(go.name + ": " + text.text.Replace("\n", "\\n"));
            var anim = go.GetComponent<Animator>();
            // An animator is listed only once it has a trigger or a bool that is true.
            if (anim != null && (anim.lastTrigger != null || anim.bools.Any(b => b.Value))) parts.Add(go.name + " " + AnimState(anim));
            var match = go.GetComponent<GameChoiceScrollMatchGrid>();
            if (match != null && match.IsErased) parts.Add(go.name + " (erased)");
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled) parts.Add(go.name + " (sprite, alpha " + F(sprite.color.a) + ")");
            // null means nothing to show, so Walk adds no indent for this object.
            return parts.Count == 0 ? null : string.Join("  ", parts);
        }

        static string PathState(LevelNode node)
        {
            foreach (Transform child in node.transform)
            {
                if (child.name == "Path") return " path " + AnimState(child.GetComponent<Animator>());
            }
            return "";
        }

        static string AnimState(Animator a)
        {
            var s = new List<string>();
            if (a.lastTrigger != null) s.Add(a.lastTrigger);
            foreach (var b in a.bools) s.Add(b.Key + "=" + b.Value);
            return "{" + string.Join(", ", s) + "}";
        }

        #endregion

        #region show
        /// <summary>
        /// Up to two decimals, invariant culture: 1.5 gives "1.5" and 0.333 gives "0.33".
        /// </summary>
        static string F(float f) { return f.ToString("0.##", Inv); }
        static string V(Vector3 v) { return "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")"; }

        /// <summary>One object's transform, activity, children and its components' key state.</summary>
        public static string Show(GameObject go)
        {
            Transform t = go.transform;
            var sb = new StringBuilder();
            sb.Append(go.name).Append(": active ").Append(go.activeInHierarchy).Append(" (self ").Append(go.activeSelf).Append(")\n");
            sb.Append("  position ").Append(V(t.position)).Append(" local ").Append(V(t.localPosition))
              .Append(" scale ").Append(V(t.localScale)).Append(" rotation ").Append(V(t.rotation.eulerAngles)).Append('\n');
            if (t is RectTransform r) sb.Append("  anchoredPosition (").Append(F(r.anchoredPosition.x)).Append(", ").Append(F(r.anchoredPosition.y))
                .Append(") sizeDelta (").Append(F(r.sizeDelta.x)).Append(", ").Append(F(r.sizeDelta.y)).Append(")\n");
            if (t.parent != null) sb.Append("  parent ").Append(t.parent.name).Append('\n');
            if (t.childCount > 0)
            {
                var names = new List<string>();
                foreach (Transform child in t) names.Add(child.name);
                sb.Append("  children ").Append(string.Join(", ", names)).Append('\n');
            }
            foreach (Component c in go.GetComponents())
            {
                if (c is Transform) continue;
                string state = State(c);
                if (c is Behaviour b && !b.enabled) state = "disabled " + state;
                sb.Append("  ").Append(c.GetType().Name).Append(state.Length > 0 ? ": " + state : "").Append('\n');
            }
            return sb.ToString();
        }

        static IEnumerable<Component> GetComponents(this GameObject go)
        {
            // Inactive objects are included, then the list is narrowed to this object's own
            // components, so children's components are not listed.
            return go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go);
        }

        static string State(Component c)
        {
            switch (c)
            {
                case TMP_Text t: return "\"" + t.text + "\" alpha " + F(t.color.a);
                case Image i: return "alpha " + F(i.color.a) + (i.raycastTarget ? "" : ", no raycast target");
                case Button b: return b.interactable ? "interactable" : "not interactable";
                case Toggle t: return (t.isOn ? "on" : "off") + (t.interactable ? "" : ", not interactable");
                case CanvasGroup g: return "alpha " + F(g.alpha) + ", blocksRaycasts " + g.blocksRaycasts + ", interactable " + g.interactable;
                case Canvas cv: return cv.enabled ? "enabled" : "";
                case GraphicRaycaster gr: return gr.enabled ? "enabled" : "";
                case Animator a: return AnimState(a);
                case ScrollRect s:
                {
                    // The content x is divided by 182 and rounded, plus 1: x -364 gives child 3.
                    // An index past the last child leaves out the name.
                    int centred = Mathf.RoundToInt(Mathf.Abs(s.content.anchoredPosition.x) / 182f) + 1;
                    return "horizontalNormalizedPosition " + F(s.horizontalNormalizedPosition) + ", content x " + F(s.content.anchoredPosition.x)
                        + (centred < s.content.childCount ? ", centred " + s.content.GetChild(centred).name : "");
                }
                case SpriteRenderer s: return "alpha " + F(s.color.a);
                case AudioSource a: return (a.clip != null ? a.clip.name : "no clip") + ", volume " + F(a.volume) + (a.mute ? ", muted" : "") + (a.loop ? ", loop" : "") + (a.isPlaying ? ", playing" : ", stopped");
                case LevelNode n: return "LevelIndex " + n.LevelIndex + ", InMapLevelIndex " + n.InMapLevelIndex + ", " + n.Status;
                case GameChoiceTypeGrid g: return (g.IsCorrectAnswer ? "correct" : "wrong") + (g.IsErased ? ", erased" : "");
                case GameChoiceScrollMatchGrid g: return (g.IsCorrectAnswer ? "correct" : "wrong") + (g.IsErased ? ", erased" : "");
                default: return "";
            }
        }
        #endregion
    }
}
