// The host: plays the Unity player's part for the game on the stand-in engine. It sets the player's folders, loads the
// shipped data, registers a builder for each scene, builds the first scene and runs frames and commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game when constructed, then turns text commands into input, frames and printed
    /// reports.
    /// </summary>
    public class GameHost
    {
        public const string FirstScene = "Splash";

        public GameHost(string dataPath)
        {
            // Cleared before anything else, so a new host starts from a fresh engine state.
            StandInHost.Reset();
            StandInHost.PersistentDataPath = dataPath;
            var root = Path.Combine(AppContext.BaseDirectory, "Assets");
            StandInHost.StreamingAssetsPath = Path.Combine(root, "StreamingAssets");
            var assets = new Assets(root);
            assets.Load();
            foreach (var scene in assets.Scenes)
            {
                var name = scene;
                // Each builder captures its own scene name and builds the scene from data only
                // when that scene is loaded.
                StandInHost.RegisterScene(name, () => assets.BuildScene(name));
            }
            StandInHost.LoadScene(FirstScene);
        }

        // An active object at a hierarchy path as GameObject.Find takes it, where a part Name[N] is the N-th (from 0) active
        // child of that name.
        public static GameObject Find(string path)
        {
            // Group 1 is the parent path, group 2 the name, group 3 the index and group 4 the path
            // below. The greedy parent group takes the last indexed part: "A[0]/B[2]/C" finds
            // "A[0]" recursively, takes its active children named B, picks the third (index 2),
            // then walks "C" beneath it. A path with no index goes straight to GameObject.Find.
            var m = Regex.Match(path, @"^(?:(.*)/)?([^/]+)\[(\d+)\](?:/(.*))?$");
            var go = !m.Success ? GameObject.Find(path)
                : (m.Groups[1].Success ? Find(m.Groups[1].Value).transform.Cast<Transform>().Select(t => t.gameObject) : StandInHost.RootObjects)
                    .Where(g => g.activeInHierarchy && g.name == m.Groups[2].Value).ElementAtOrDefault(int.Parse(m.Groups[3].Value));
            if (go != null && m.Groups[4].Success) go = go.transform.Find(m.Groups[4].Value)?.gameObject;
            // A missing object, an out-of-range index, or an object that is inactive in the
            // hierarchy all throw.
            if (go == null || !go.activeInHierarchy) throw new ArgumentException("No active object at " + path);
            return go;
        }

        // Runs one command line; returns what it prints.
        public string Run(string line)
        {
            // Splits on spaces and ignores empty words. A blank line, or one whose first word
            // starts with "#", prints nothing.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return "";
            // Numbers are parsed in the invariant culture, so "0.5" reads the same in any locale.
            Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                // The count is parsed as a float and truncated, so "frames 2.9" runs 2 frames.
                case "frames": StandInHost.Frames((int)number(1)); break;
                case "wait": StandInHost.Wait(number(1)); break;
                // The commands that feed input each advance one frame, so the input's effect shows
                // before the next command.
                case "click": StandInHost.Click(Find(words[1])); StandInHost.Frame(); break;
                case "drag": StandInHost.Drag(Find(words[1]), new Vector2(number(2), number(3))); break;
                case "touch": Touch(new Vector2(number(1), number(2))); break;
                case "swipe": StandInHost.Swipe(new Vector2(number(1), number(2)), new Vector2(number(3), number(4))); break;
                // The text is the remaining words joined by single spaces, so runs of spaces in
                // the text become one.
                case "type": StandInHost.EnterText(Find(words[1]), string.Join(" ", words.Skip(2))); StandInHost.Frame(); break;
                case "key": StandInHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); StandInHost.Frame(); break;
                case "call": return Call(Find(words[1]), words[2], words.Skip(3).ToArray());
                case "tree": return Tree(words.Length > 1 ? Find(words[1]).transform : null);
                case "prefs":
                    var prefs = Path.Combine(StandInHost.PersistentDataPath, "PlayerPrefs.json");
                    return File.Exists(prefs) ? File.ReadAllText(prefs) : "{}";
                case "pause": StandInHost.Pause(); break;
                case "resume": StandInHost.Resume(); break;
                case "quit": StandInHost.Quit(); break;
                // Sends the message, runs a frame, and reports when no web page was shown to
                // receive it.
                case "web": var shown = StandInHost.SendWebViewMessage(words[1]); StandInHost.Frame(); return shown == 0 ? "no web page is shown\n" : "";
                // Any word other than "off" makes the network reachable over the local network.
                case "network": StandInHost.Reachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
                default: throw new ArgumentException("Unknown command " + words[0]);
            }
            return "";
        }

        // A finger on the screen: the UI under it gets the press and release, and the game's touch input sees it.
        private static void Touch(Vector2 position)
        {
            // Runs two frames in all: the press and UI click in the first, the release in the
            // second.
            StandInHost.SetTouch(0, position, TouchPhase.Began);
            StandInHost.ClickAt(position);
            StandInHost.Frame();
            StandInHost.SetTouch(0, position, TouchPhase.Ended);
            StandInHost.Frame();
        }

        // What an inspector-wired event does: calls Component.Method on the object, with arguments of the method's types.
        private static string Call(GameObject go, string target, string[] args)
        {
            // The target has the form "Component.Method". It uses the first component whose class
            // name matches, then the first public method with that name and the same number of
            // arguments. Enum arguments are parsed by name, and all others are converted in the
            // invariant culture. One frame runs after the call, and the result's text is returned
            // without a newline.
            var parts = target.Split('.');
            var component = go.GetComponents<Component>().First(c => c.GetType().Name == parts[0]);
            var method = component.GetType().GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
            var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            var result = method.Invoke(component, values);
            StandInHost.Frame();
            return result == null ? "" : result.ToString();
        }

        // The active objects with their texts, toggles and sliders.
        public static string Tree(Transform root)
        {
            var text = new StringBuilder();
            // Lists either the given object or every root object. Write skips inactive subtrees
            // entirely and indents two spaces per level, giving lines such as "  Title \"Hello\"",
            // "Sound [on]" or "Volume [0.5]".
            var roots = root != null ? new[] { root } : StandInHost.RootObjects.Select(g => g.transform).ToArray();
            foreach (var t in roots) Write(t, 0, text);
            return text.ToString();
        }

        private static void Write(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            text.Append(' ', depth * 2).Append(t.name);
            var label = t.GetComponent<Text>();
            if (label != null) text.Append(" \"").Append(label.text).Append('"');
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null) text.Append(toggle.isOn ? " [on]" : " [off]");
            var slider = t.GetComponent<Slider>();
            if (slider != null) text.Append(" [").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(']');
            text.AppendLine();
            foreach (Transform child in t) Write(child, depth + 1, text);
        }
    }
}
