using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The engine's part for a built game: loads the scene, runs frames, feeds the commands read from
    /// standard input to the scene as clicks and keys, and prints the texts on screen that changed.
    /// </summary>
    public static class Program
    {
        const float Frame = 1f / 60f;
        const float Settle = 0.5f;
        // At the start the frames run until the menu's intro (0.67 s) and the 0.5 s before input is
        // enabled are over, as a player waits before the first tap.
        const float StartSettle = 1f;

        static Scene scene;
        static readonly Dictionary<Text, (bool shown, string text)> printed = new Dictionary<Text, (bool, string)>(ReferenceEqualityComparer.Instance);
        static List<string> printedGui = new List<string>();
        static readonly Dictionary<Image, bool> images = new Dictionary<Image, bool>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<GameObject, (bool shown, GameObject parent, string path)> objects = new Dictionary<GameObject, (bool, GameObject, string)>(ReferenceEqualityComparer.Instance);

        /// <summary>On screen now and not at the last print (or new), or the other way round.</summary>
        static bool Changed(GameObject go, bool shown)
        {
            return objects.TryGetValue(go, out (bool shown, GameObject parent, string path) last) ? last.shown != shown : shown;
        }

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            scene = Scene.Build();
            // The first frame runs Awake, OnEnable and Start; the later ones advance time.
            Step(0f);
            Run(StartSettle);
            Print();
            string line;
            while(!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if(line.Length == 0)
                {
                    continue;
                }
                if(line == "quit")
                {
                    break;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Execute(line);
                }
                catch(Exception e)
                {
                    Report(line, e);
                }
                Run(Settle);
                Print();
            }
            EngineHost.Quit();
            return 0;
        }

        static void Step(float dt)
        {
            try
            {
                EngineHost.RunFrame(dt);
            }
            catch(Exception e)
            {
                Report("frame " + Time.frameCount, e);
            }
        }

        static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for(int i = 0; i < frames && !EngineHost.QuitRequested; i++)
            {
                Step(Frame);
            }
        }

        static void Report(string what, Exception e)
        {
            while(e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.WriteLine("error: " + what + ": " + e.GetType().Name + ": " + OneLine(e.Message));
        }

        static string OneLine(string s)
        {
            return (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");
        }

        // ---- commands ----

        static void Execute(string line)
        {
            string[] words = Split(line);
            switch(words[0])
            {
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(words, 1), true));
                    return;
                case "gui":
                    // "\n" in a label is the newline that the print shows as \n.
                    string label = Arg(words, 1).Replace("\\n", "\n");
                    if(!EngineHost.ClickGui(label))
                    {
                        throw new ArgumentException("no button \"" + OneLine(label) + "\" on screen");
                    }
                    return;
                case "focus":
                    EngineHost.SetFocus(bool.Parse(Arg(words, 1)));
                    return;
                case "wait":
                    Run(float.Parse(Arg(words, 1), CultureInfo.InvariantCulture));
                    return;
                case "drag":
                    Drag(scene.Find(Arg(words, 1)), ParseFloat(Arg(words, 2)), ParseFloat(Arg(words, 3)));
                    return;
                case "click":
                    Click(scene.Find(Arg(words, 1)), ParseFloat(Arg(words, 2)), ParseFloat(Arg(words, 3)));
                    return;
            }
            int dot = words[0].LastIndexOf('.');
            if(dot <= 0 || dot == words[0].Length - 1)
            {
                throw new ArgumentException("unknown command");
            }
            // A static class (Belnoren.Legal) has no object in the scene: its handler runs as the
            // popup's button that calls it would run it.
            Type holder = scene.GameType(words[0].Substring(0, dot));
            bool isStatic = holder != null && holder.IsAbstract && holder.IsSealed;
            Call(isStatic ? null : scene.Find(words[0].Substring(0, dot)), words[0].Substring(dot + 1), words.Skip(1).ToArray(), isStatic ? holder : null);
        }

        static string Arg(string[] words, int i)
        {
            if(i >= words.Length)
            {
                throw new ArgumentException("missing argument " + i);
            }
            return words[i];
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>Splits on spaces; "double quotes" keep a label with spaces in one word.</summary>
        static string[] Split(string line)
        {
            List<string> words = new List<string>();
            int i = 0;
            while(i < line.Length)
            {
                if(line[i] == ' ')
                {
                    i++;
                    continue;
                }
                if(line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    if(end < 0)
                    {
                        end = line.Length;
                    }
                    words.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                    continue;
                }
                int stop = line.IndexOf(' ', i);
                if(stop < 0)
                {
                    stop = line.Length;
                }
                words.Add(line.Substring(i, stop - i));
                i = stop;
            }
            return words.ToArray();
        }

        /// <summary>Calls a public method of the component as the button wired to it would.</summary>
        static void Call(Component target, string name, string[] args, Type type = null)
        {
            type = type ?? target.GetType();
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                .Where(m => m.GetParameters().Length >= args.Length && m.GetParameters().Count(p => !p.IsOptional) <= args.Length)
                .OrderBy(m => m.GetParameters().Length)
                .FirstOrDefault();
            if(method == null)
            {
                throw new MissingMethodException(type.Name + " has no public " + name + " taking " + args.Length + " argument(s)");
            }
            ParameterInfo[] ps = method.GetParameters();
            object[] values = new object[ps.Length];
            for(int i = 0; i < ps.Length; i++)
            {
                values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            }
            method.Invoke(method.IsStatic ? null : target, values);
        }

        static object Convert(string s, Type type)
        {
            if(type == typeof(string))
            {
                return s;
            }
            if(type == typeof(bool))
            {
                return bool.Parse(s);
            }
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        static PointerEventData Pointer(Vector2 position, Vector2 delta)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            data.position = position;
            data.delta = delta;
            return data;
        }

        static void Send(Component target, string handler, PointerEventData data)
        {
            MethodInfo method = target.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(PointerEventData) }, null);
            if(method == null)
            {
                throw new MissingMethodException(target.GetType().Name + " does not handle " + handler);
            }
            method.Invoke(target, new object[] { data });
        }

        /// <summary>A finger put down in the middle of the screen, moved by (dx, dy) pixels over a few frames and lifted.</summary>
        static void Drag(Component target, float dx, float dy)
        {
            const int steps = 5;
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 position = start;
            Send(target, "OnBeginDrag", Pointer(position, Vector2.zero));
            for(int i = 1; i <= steps; i++)
            {
                Step(Frame);
                Vector2 next = start + new Vector2(dx, dy) * ((float)i / steps);
                Send(target, "OnDrag", Pointer(next, next - position));
                position = next;
            }
            Step(Frame);
            Send(target, "OnEndDrag", Pointer(position, Vector2.zero));
        }

        static void Click(Component target, float x, float y)
        {
            Send(target, "OnPointerClick", Pointer(new Vector2(x, y), Vector2.zero));
        }

        // ---- the screen ----

        /// <summary>
        /// Prints what changed on screen since the last print: an object that came on or went off
        /// screen (the topmost one of a change, `path: on` / `path: off`), an Image on screen whose
        /// enabled flag changed (`path: on` / `path: off`), each text on screen (its
        /// object active in the hierarchy and the Text enabled) that changed or came back, and the
        /// IMGUI texts that are new.
        /// </summary>
        static void Print()
        {
            List<GameObject> all = EngineHost.AllGameObjects().Where(go => go != null).ToList();
            Dictionary<GameObject, (bool shown, GameObject parent)> now = new Dictionary<GameObject, (bool, GameObject)>(ReferenceEqualityComparer.Instance);
            foreach(GameObject go in all)
            {
                now[go] = (go.activeInHierarchy, go.transform.parent != null ? go.transform.parent.gameObject : null);
            }
            // Objects destroyed since the last print that were on screen; one replaced by a copy at
            // the same place counts as unchanged.
            List<string> gone = objects.Where(o => !now.ContainsKey(o.Key) && o.Value.shown && (o.Value.parent is null || now.ContainsKey(o.Value.parent)))
                .Select(o => o.Value.path).ToList();
            foreach(GameObject go in all)
            {
                bool shown = now[go].shown;
                GameObject parent = now[go].parent;
                if(objects.Count > 0 && Changed(go, shown) && (parent is null || !now.ContainsKey(parent) || !(Changed(parent, now[parent].shown) && now[parent].shown == shown)))
                {
                    if(!(shown && !objects.ContainsKey(go) && gone.Remove(Scene.Path(go))))
                    {
                        Console.WriteLine(Scene.Path(go) + ": " + (shown ? "on" : "off"));
                    }
                }
                foreach(Image i in go.GetComponents<Image>())
                {
                    if(shown && images.TryGetValue(i, out bool was) && was != i.enabled)
                    {
                        Console.WriteLine(Scene.Path(go) + ": " + (i.enabled ? "on" : "off"));
                    }
                    images[i] = i.enabled;
                }
                foreach(Text t in go.GetComponents<Text>())
                {
                    bool textShown = shown && t.enabled;
                    string text = t.text ?? string.Empty;
                    printed.TryGetValue(t, out (bool shown, string text) last);
                    if(textShown && (!last.shown || last.text != text) && (text.Length > 0 || last.text != null))
                    {
                        Console.WriteLine(Scene.Path(go) + ": " + OneLine(text));
                    }
                    printed[t] = (textShown, textShown ? text : last.text);
                }
            }
            foreach(string path in gone)
            {
                Console.WriteLine(path + ": off");
            }
            objects.Clear();
            foreach(GameObject go in all)
            {
                objects[go] = (now[go].shown, now[go].parent, Scene.Path(go));
            }
            foreach(Text t in printed.Keys.Where(t => t == null).ToList())
            {
                printed.Remove(t);
            }
            foreach(Image i in images.Keys.Where(i => i == null).ToList())
            {
                images.Remove(i);
            }
            List<string> gui = EngineHost.GuiTexts.ToList();
            List<string> before = new List<string>(printedGui);
            foreach(string g in gui)
            {
                if(!before.Remove(g))
                {
                    Console.WriteLine("gui: " + OneLine(g));
                }
            }
            printedGui = gui;
        }
    }
}
