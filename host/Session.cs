// The host's session: the server stand-in, the scenes, the frames and the typed commands (README, "Start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MelrevexServer;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The session owns the GameServer only when it started one itself. Dispose releases only that
    /// server.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>
        /// Passed through Register to the manager's DetectedMobileServiceProvider.
        /// </summary>
        public const string DefaultCarrier = "Celcom";

        /// <summary>Simulated seconds run after each command, so that its effects show.</summary>
        public const float Settle = 0.2f;

        public readonly string ServerUrl;
        /// <summary>
        /// Null when a server URL was passed in.
        /// </summary>
        public readonly GameServer Server;

        public Session(string dataFolder, string carrier = DefaultCarrier, string serverUrl = null, string connection = "wifi")
        {
            // The folder is made first because the new server and Engine.Reset both take it.
            // Scenes are registered before scene 0 loads, and Settle seconds then run so the first
            // scene is live before any command.
            Directory.CreateDirectory(dataFolder);
            if (serverUrl == null)
            {
                Server = new GameServer(GameServer.FreePort(), dataFolder);
                Server.Start();
                serverUrl = Server.Url;
            }
            ServerUrl = serverUrl.TrimEnd('/') + "/";
            Engine.Reset(dataFolder);
            Scenes.Register(ServerUrl, carrier, connection);
            SceneManager.LoadScene(0);
            Engine.Run(Settle);
        }

        public void Dispose()
        {
            if (Server != null)
                Server.Dispose();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Do(string line)
        {
            // Splitting into at most three words keeps the rest whole. For example, "send Car
            // Boost 2" gives "send", "Car" and "Boost 2", and repeated spaces between words are
            // dropped.
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return string.Empty;
            string arg = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? words[2] : null;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(Find(arg));
                        break;
                    case "hold":
                        // The form is hold NAME SECONDS [RISE]; for example, "hold Gas 1.5 20"
                        // holds for 1.5 seconds after a 20-pixel rise. A missing seconds value
                        // reaches Number as null and ends in "not a number: ".
                        string[] amounts = (rest ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Hold(Find(arg), Number(amounts.ElementAtOrDefault(0)), amounts.Length > 1 ? Number(amounts[1]) : 0f);
                        break;
                    case "type":
                        Type(Find(arg), rest ?? string.Empty);
                        break;
                    case "key":
                        // The key name is matched ignoring case. A missing or unknown name throws
                        // an ArgumentException or a subclass of it, so the message is returned.
                        Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                        break;
                    case "tilt":
                        // Only the x axis is set, and y and z are zeroed.
                        Engine.Acceleration = new Vector3(Number(arg), 0, 0);
                        break;
                    case "send":
                        Send(FindActive(arg), rest);
                        break;
                    case "enter":
                        Enter(FindActive(arg), FindActive(rest));
                        break;
                    // wait and screen return early, so they run no extra Settle.
                    case "wait":
                        Engine.Run(Number(arg));
                        return string.Empty;
                    case "screen":
                        return Screen();
                    default:
                        return "unknown command: " + words[0];
                }
            }
            catch (ArgumentException ex)
            {
                return ex.Message;
            }
            Engine.Run(Settle);
            return string.Empty;
        }

        static float Number(string text)
        {
            // The invariant culture makes "0.5" parse the same whatever the machine's locale.
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                throw new ArgumentException("not a number: " + text);
            return number;
        }

        /// <summary>
        /// The first visible object of that name, or with NAME#N the N-th in screen's order: a player
        /// reaches only what is on screen.
        /// </summary>
        public static GameObject Find(string name)
        {
            string plain = name;
            int nth = 1;
            int mark = name.LastIndexOf('#');
            // Because of mark > 0 and NumberStyles.None, "#2" alone or "A#-1" stays a literal
            // name. "Button#0" asks for element -1 and so finds nothing.
            if (mark > 0 && int.TryParse(name.Substring(mark + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int given))
            {
                plain = name.Substring(0, mark);
                nth = given;
            }
            // The order is FindObjectsOfType's, the same enumeration Screen lists, so "#2" is the
            // second visible match as the screen shows it.
            GameObject result = Named(plain).Where(Visible).ElementAtOrDefault(nth - 1);
            if (result == null)
                throw new ArgumentException("no visible object named " + name);
            return result;
        }

        /// <summary>For animation events and physics: the first active object of that name, a visible one before a hidden one.</summary>
        static GameObject FindActive(string name)
        {
            GameObject[] found = Named(name).ToArray();
            // FindObjectsOfType returns only active objects. Among them, one hidden only by a
            // panel is still taken when no visible one exists.
            GameObject result = found.FirstOrDefault(Visible) ?? found.FirstOrDefault();
            if (result == null)
                throw new ArgumentException("no active object named " + name);
            return result;
        }

        static IEnumerable<GameObject> Named(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name);
        }

        static void Tap(GameObject target)
        {
            // The event data has no EventSystem behind it.
            PointerEventData data = new PointerEventData(null);
            IPointerClickHandler[] clicks = target.GetComponents<IPointerClickHandler>();
            // A target with no pointer-down or click handler, such as a label inside a button,
            // passes the tap to the nearest Button on itself or its parents.
            if (target.GetComponents<IPointerDownHandler>().Length == 0 && clicks.Length == 0)
            {
                Button button = target.GetComponentInParent<Button>();
                if (button == null)
                    throw new ArgumentException(target.name + " takes no tap");
                target = button.gameObject;
                clicks = target.GetComponents<IPointerClickHandler>();
            }
            Graphic graphic = target.GetComponent<Graphic>();
            // A graphic with raycasts off is refused, as a real touch would miss it.
            if (graphic != null && !graphic.raycastTarget)
                throw new ArgumentException(target.name + " takes no tap");
            // Handlers run in a real tap's order, down then up then click, each under
            // Engine.Guard.
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                Engine.Guard(() => handler.OnPointerDown(data));
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
                Engine.Guard(() => handler.OnPointerUp(data));
            foreach (IPointerClickHandler handler in clicks)
                Engine.Guard(() => handler.OnPointerClick(data));
        }

        /// <summary>Pointer down, the pointer moves rise pixels up, that many seconds run, pointer up.</summary>
        static void Hold(GameObject target, float seconds, float rise)
        {
            // Unlike Tap, Hold has no fallback to a parent Button and no raycast check.
            PointerEventData data = new PointerEventData(null);
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                Engine.Guard(() => handler.OnPointerDown(data));
            Engine.Pointer += Vector3.up * rise;
            Engine.Run(seconds);
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
                Engine.Guard(() => handler.OnPointerUp(data));
        }

        static void Type(GameObject target, string text)
        {
            TMP_InputField field = target.GetComponent<TMP_InputField>();
            if (field == null)
                throw new ArgumentException(target.name + " is no input field");
            Engine.Guard(() =>
            {
                // The text is set first, so onEndEdit listeners read it as if the player had typed
                // it and confirmed.
                field.text = text;
                field.onEndEdit.Invoke(text);
            });
        }

        static void Send(GameObject target, string methodAndArg)
        {
            if (string.IsNullOrEmpty(methodAndArg))
                throw new ArgumentException("send NAME METHOD [ARG]");
            string[] parts = methodAndArg.Split(' ', 2);
            if (parts.Length == 1)
            {
                target.SendMessage(parts[0]);
                return;
            }
            int whole;
            float real;
            // Arguments are tried as int before float, then as bool, then as string. For example,
            // "3" is sent as an int, "2.5" as a float, "true" as a bool, and "True" as a string.
            if (int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                target.SendMessage(parts[0], whole);
            else if (float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                target.SendMessage(parts[0], real);
            else if (parts[1] == "true" || parts[1] == "false")
                target.SendMessage(parts[0], parts[1] == "true");
            else
                target.SendMessage(parts[0], parts[1]);
        }

        static void Enter(GameObject target, GameObject other)
        {
            Collider collider = other.GetComponent<Collider>();
            if (collider == null)
                throw new ArgumentException(other.name + " has no collider");
            // DontRequireReceiver means a target without the handler is skipped silently.
            if (collider.isTrigger)
                target.SendMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
            else
                target.SendMessage("OnCollisionEnter", new Collision(collider), SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Active and not on a panel that its animator keeps off screen: panels slide in and out by
        /// their animator's "toggle" parameter.
        /// </summary>
        public static bool Visible(GameObject target)
        {
            if (!target.activeInHierarchy)
                return false;
            // Every ancestor up to the root is checked, so one closed panel hides everything below
            // it. Each object in Build.Panels must carry an Animator.
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Build.Panels.Contains(t.gameObject) && !t.GetComponent<Animator>().GetBool("toggle"))
                    return false;
            }
            return true;
        }

        /// <summary>The scene's name, every visible text and every tappable object: what a player sees.</summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==");
            // Holds children whose text has already been folded into their button's line, so they
            // are not listed again.
            HashSet<GameObject> shown = new HashSet<GameObject>();
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                GameObject item = t.gameObject;
                if (shown.Contains(item) || !Visible(item))
                    continue;
                // Tappable objects print as "[Name] text". Other objects print as "Name: text"
                // only when they have text.
                bool tappable = item.GetComponent<Button>() != null || item.GetComponent<IPointerDownHandler>() != null;
                string text = Text(item);
                if (tappable)
                {
                    foreach (Transform child in item.transform)
                    {
                        if (Visible(child.gameObject) && Text(child.gameObject) != null)
                        {
                            // Visible child texts are joined with spaces. For example, a button
                            // with no text of its own and a child reading "Play" prints "[Start]
                            // Play".
                            text = (text == null ? string.Empty : text + " ") + Text(child.gameObject);
                            shown.Add(child.gameObject);
                        }
                    }
                    screen.Append("\n[").Append(item.name).Append("] ").Append(text);
                }
                else if (!string.IsNullOrEmpty(text))
                    screen.Append('\n').Append(item.name).Append(": ").Append(text);
            }
            return screen.ToString().Replace("\r", string.Empty);
        }

        static string Text(GameObject item)
        {
            // The text components are tried in order, and the first one found is used. Input
            // fields show their contents in angle brackets, such as "<0123>". Newlines become
            // spaces so that each item stays on one line.
            if (item.GetComponent<TextMeshProUGUI>() != null)
                return item.GetComponent<TextMeshProUGUI>().text.Replace("\n", " ");
            if (item.GetComponent<Text>() != null)
                return item.GetComponent<Text>().text.Replace("\n", " ");
            if (item.GetComponent<TMP_InputField>() != null)
                return "<" + item.GetComponent<TMP_InputField>().text + ">";
            return null;
        }
    }
}
