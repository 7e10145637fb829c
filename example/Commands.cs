/*
 * Drives the game from typed lines. Start calls Engine.LoadScene(Scene.Build) and runs one frame.
 * Run splits each line into words and dispatches on the first: it advances time, calls a component
 * method by reflection (through a wired button when one fits), sends a drag or key, raises a
 * social overlay event, or prints the screen as text. Most commands end with Engine.Frame so their
 * effect shows before the next line is read. Failures are caught per line, so a bad command is
 * reported and the session goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnitySocial;
using UnitySocial.Entities;

namespace Example
{
    /// <summary>The typed commands: what a player's taps, swipes and keys do, and a plain renderer of the labels.</summary>
    public class Commands
    {
        /// <summary>
        /// Searched first when press resolves a type name; the engine's assembly is the fallback.
        /// </summary>
        static readonly Assembly game = typeof(GameManager).Assembly;

        public void Start()
        {
            Engine.LoadScene(Scene.Build);
            Engine.Frame();
        }

        public void Run(string line)
        {
            // Empty entries are removed, so repeated spaces are harmless and a blank line does
            // nothing.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            try
            {
                switch (words[0])
                {
                    case "wait": Engine.Run(Number(words[1])); break;
                    // The words after press are either Type.Method args, or objectName Type.Method
                    // args.
                    case "press": Press(words.Skip(1).ToArray()); Engine.Frame(); break;
                    case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); Engine.Frame(); break;
                    case "reward": SocialCore.onRewardClaimed.Invoke(Reward(words)); Engine.Frame(); break;
                    case "challenge": Challenges.onChallengeStarted.Invoke(Challenge(words)); Engine.Frame(); break;
                    case "screen": Console.WriteLine(Screen()); break;
                    case "quit": Engine.Quit(); break;
                    default: Console.WriteLine("Unknown command: " + words[0]); break;
                }
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps whatever the called game method throws, so the inner exception is
                // logged to show the game's own error.
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                // Catches missing words (index out of range), unparsable numbers and enums, and
                // the ArgumentExceptions thrown below.
                Console.WriteLine("Cannot run '" + line + "': " + e.Message);
            }
        }

        /// <summary>A claimed reward as the social overlay hands it on: its keys and stars.</summary>
        static Dictionary<string, object> Reward(string[] words)
        {
            var reward = new Dictionary<string, object>();
            // Words pair up as key then value, kept as strings. For example, reward stars 3 tier
            // gold gives {stars:"3", tier:"gold"}. An odd trailing word is dropped, and a repeated
            // key keeps its last value.
            for (int i = 1; i + 1 < words.Length; i += 2) reward[words[i]] = words[i + 1];
            return reward;
        }

        /// <summary>An accepted challenge as the social overlay hands it on, with its type if one is given.</summary>
        static ChallengeStatus Challenge(string[] words)
        {
            var status = new ChallengeStatus();
            if (words.Length > 1) status.metadata["ChallengeType"] = words[1];
            return status;
        }

        /// <summary>
        /// The invariant culture makes 0.5 parse the same under any system locale.
        /// </summary>
        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        void Press(string[] words)
        {
            // A first word containing a dot is read as the call with no object named, so an object
            // name with a dot can't be used here.
            int at = words[0].Contains('.') ? 0 : 1;
            string[] call = words[at].Split('.');
            // The game assembly is searched by full name and the engine assembly by simple name.
            // First throws if neither has the type.
            Type type = game.GetType(call[0]) ?? typeof(Engine).Assembly.GetTypes().First(t => t.Name == call[0]);
            GameObject tapped = at == 1 ? Find(words[0]) : null;
            Collider collider = tapped?.GetComponent<Collider>();
            // Only an object with a collider is checked for being tappable.
            if (collider != null && (!tapped.activeInHierarchy || !collider.enabled)) throw new ArgumentException(words[0] + " can't be tapped: it is hidden or its collider is off");
            Component target = at == 1 ? tapped.GetComponent(type)
                : UnityEngine.Object.FindObjectOfType(type) as Component ?? Engine.SceneObjects().Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
            if (target == null) throw new ArgumentException("no " + call[0] + (at == 1 ? " on " + words[0] : " in the scene"));
            string[] args = words.Skip(at + 1).ToArray();
            // When the call needs no arguments and an active, visible button is wired to this
            // component and method, all of that button's handlers run, as a real tap would.
            UIButton button = Engine.SceneObjects().SelectMany(g => g.GetComponents<UIButton>())
                .FirstOrDefault(b => b.onClick.Any(d => d.target == target && d.methodName == call[1]) && b.gameObject.activeInHierarchy && Visible(b.gameObject));
            if (button != null && args.Length == 0)
            {
                EventDelegate.Execute(button.onClick);
                return;
            }
            // Takes the first method by that name whose required parameter count is at most the
            // number of arguments and whose total parameter count is at least that number.
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == call[1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
            // Missing trailing arguments take their defaults. For example, press Player.Kick 0.5
            // against Kick(float power, float spin = 0) passes [0.5f, 0f].
            object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            method.Invoke(target, values);
        }

        static object Convert(string word, Type type)
        {
            // Components and GameObjects are named by object and looked up through Find. Enums are
            // parsed by member name.
            if (typeof(Component).IsAssignableFrom(type)) return Find(word).GetComponent(type);
            if (type == typeof(GameObject)) return Find(word);
            if (type.IsEnum) return Enum.Parse(type, word);
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        /// <summary>An object by path or name, the active one first.</summary>
        public static GameObject Find(string name)
        {
            GameObject found = name.Contains('/') ? GameObject.Find(name) : null;
            // OrderBy is stable, so among objects of equal activity the scene order decides.
            found = found ?? Engine.SceneObjects().Where(g => g.name == name || Path(g) == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
            if (found == null) throw new ArgumentException("no object " + name);
            return found;
        }

        void Drag(float x0, float y0, float x1, float y1)
        {
            // Down, one move and up: three frames, so the swipe's wall-clock time stays far below the aim time.
            Input.SetMouse(new Vector3(x0, y0, 0), true);
            Engine.Frame();
            Input.SetMouse(new Vector3(x1, y1, 0), true);
            Engine.Frame();
            Input.SetMouse(new Vector3(x1, y1, 0), false);
            Engine.Frame();
        }

        /// <summary>The plain renderer: the path and text of every shown label, the name of each shown sprite that has one, and each shown bar's fill with the marks on it, as fractions of the bar.</summary>
        public static string Screen()
        {
            // For each active, visible object, lines appear in this order: NGUI labels, UI Text,
            // named sprites, then bars.
            return string.Join("\n", Engine.SceneObjects().Where(g => g.activeInHierarchy && Visible(g)).SelectMany(g =>
                g.GetComponents<UILabel>().Where(l => l.enabled).Select(l => Path(g) + ": " + l.text)
                .Concat(g.GetComponents<Text>().Where(t => t.enabled).Select(t => Path(g) + ": " + t.text))
                .Concat(g.GetComponents<UISprite>().Where(s => s.enabled && !string.IsNullOrEmpty(s.spriteName))
                    .Select(s => Path(g) + ": sprite " + s.spriteName + (s.flip == UIBasicSprite.Flip.Nothing ? "" : ", flipped " + s.flip)))
                .Concat(g.GetComponents<UIProgressBar>().Select(b => Path(g) + ": fill " + Fraction(b.value) + string.Concat(Marks(b))))));
        }

        /// <summary>Whether a widget is drawn: neither it nor a widget, panel or canvas group above it is faded out.</summary>
        static bool Visible(GameObject g)
        {
            // Walks up to the root. Any UIRect or CanvasGroup with alpha at or below zero hides
            // everything beneath it.
            for (Transform t = g.transform; t != null; t = t.parent)
                if (t.GetComponents<UIRect>().Any(r => r.alpha <= 0) || t.GetComponents<CanvasGroup>().Any(c => c.alpha <= 0)) return false;
            return true;
        }

        /// <summary>The marks on a bar, such as the power bar's aim line: where each stands up the bar's height.</summary>
        static IEnumerable<string> Marks(UIProgressBar bar)
        {
            UIWidget back = bar.GetComponent<UIWidget>();
            // A zero height would divide by zero below, so such a bar shows no marks.
            if (back == null || back.height == 0) return Enumerable.Empty<string>();
            // The bar's own object is excluded because GetComponentsInChildren includes it. A
            // child at local y 30 on a bar 120 high prints at 0.250.
            return bar.GetComponentsInChildren<UIWidget>().Where(w => w.gameObject != bar.gameObject && w.gameObject.activeInHierarchy)
                .Select(w => ", " + w.name + " at " + Fraction(w.transform.localPosition.y / back.height));
        }

        static string Fraction(float value) { return value.ToString("0.000", CultureInfo.InvariantCulture); }

        public static string Path(GameObject g)
        {
            // Recurses to the root, for example /UI Root/Panel/Score.
            return g.transform.parent == null ? "/" + g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
        }
    }
}
