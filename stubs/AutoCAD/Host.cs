// A stand-in for the AutoCAD program, not AutoCAD itself: `mono acad.exe <plug-in dll>` opens a
// drawing, loads the plug-in as NETLOAD does and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;

namespace AutoCAD
{
    static class Host
    {
        private static readonly List<IExtensionApplication> applications = new List<IExtensionApplication>();
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, MethodInfo> lispFunctions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono acad.exe <plug-in dll>");
                return 2;
            }
            // WPF registers the pack scheme inside AutoCAD; without it pack URIs do not parse.
            UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            Application.DocumentManager.Add();
            Load(Assembly.LoadFrom(args[0]));

            while (true)
            {
                Console.Write("\nCommand: ");
                string line = Console.ReadLine();
                if (line == null)
                    break;
                if (Console.IsInputRedirected)
                    Console.WriteLine(line);
                line = line.Trim();
                if (string.Compare(line, "QUIT", true) == 0)
                    break;
                try
                {
                    Run(line);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("; error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
                }
            }
            foreach (IExtensionApplication application in applications)
                application.Terminate();
            return 0;
        }

        private static void Load(Assembly plugin)
        {
            foreach (Type type in plugin.GetTypes())
            {
                // Only public static methods are registered, unlike AutoCAD, which also accepts
                // instance methods for commands and LISP functions and creates an object for them
                // per drawing; a later method with the same global name replaces an earlier one.
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    CommandMethodAttribute command = method.GetCustomAttribute<CommandMethodAttribute>();
                    if (command != null)
                        commands[command.GlobalName] = method;
                    LispFunctionAttribute lisp = method.GetCustomAttribute<LispFunctionAttribute>();
                    if (lisp != null)
                        lispFunctions[lisp.GlobalName] = method;
                }
                if (typeof(IExtensionApplication).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    IExtensionApplication application = (IExtensionApplication)Activator.CreateInstance(type);
                    applications.Add(application);
                    application.Initialize();
                }
            }
        }

        private static void Run(string line)
        {
            if (line.StartsWith("("))
            {
                CallLisp(line);
                return;
            }
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            string name = words[0].TrimStart('\'').ToUpperInvariant();
            Document document = Application.DocumentManager.MdiActiveDocument;
            MethodInfo method;
            // RIBBON and NEW stand in for AutoCAD's commands of those names but only create the
            // ribbon control on first use or add a drawing; RIBBON fires CommandEnded before
            // printing, so a CommandEnded handler already finds the ribbon in place and what it
            // attaches shows in the printout.
            if (name == "RIBBON")
            {
                if (ComponentManager.Ribbon == null)
                    ComponentManager.Ribbon = new RibbonControl();
                document.EndCommand(name);
                PrintRibbon();
            }
            else if (name == "NEW")
                Console.WriteLine(Application.DocumentManager.Add().Name);
            else if (name == "CLICK")
                Click(words.Length > 1 ? words[1].Trim() : "");
            else if (commands.TryGetValue(name, out method))
            {
                method.Invoke(null, null);
                document.EndCommand(name);
            }
            else
                document.ActiveCommands.Add(name);
        }

        /// <summary>
        /// (NAME args...): quoted strings pass as text, whole numbers as integers, and no
        /// arguments as a null buffer.
        /// </summary>
        private static void CallLisp(string line)
        {
            Match call = Regex.Match(line, @"^\(\s*([^\s()""]+)(.*)\)$");
            MethodInfo method;
            if (!call.Success || !lispFunctions.TryGetValue(call.Groups[1].Value, out method))
                throw new ArgumentException("no function definition: " + (call.Success ? call.Groups[1].Value : line));
            List<TypedValue> values = new List<TypedValue>();
            foreach (Match arg in Regex.Matches(call.Groups[2].Value, @"""([^""]*)""|(\S+)"))
                values.Add(arg.Groups[1].Success
                    ? new TypedValue((int)LispDataType.Text, arg.Groups[1].Value)
                    : new TypedValue((int)LispDataType.Int32, int.Parse(arg.Groups[2].Value)));
            object result = method.Invoke(null, new object[] { values.Count == 0 ? null : new ResultBuffer(values.ToArray()) });
            ResultBuffer buffer = result as ResultBuffer;
            Console.WriteLine("\n" + (buffer == null ? "nil" : string.Join(" ",
                buffer.AsArray().Select(v => v.TypeCode == (int)LispDataType.Nil ? "nil" : Convert.ToString(v.Value)))));
        }

        /// <summary>Every tab, panel and button, split buttons' items one step further in.</summary>
        private static void PrintRibbon()
        {
            foreach (RibbonTab tab in ComponentManager.Ribbon.Tabs)
            {
                Console.WriteLine(tab.Title + " [" + tab.Id + "]" + (tab == ComponentManager.Ribbon.ActiveTab ? " (active)" : ""));
                foreach (RibbonPanel panel in tab.Panels)
                {
                    Console.WriteLine("  " + panel.Source.Title);
                    foreach (KeyValuePair<RibbonItem, int> item in Items(panel.Source.Items, 2))
                        Console.WriteLine(new string(' ', 2 * item.Value) + (item.Key is RibbonSplitButton ? item.Key.Text
                            : item.Key.Id + " " + item.Key.Text + (item.Key.Image == null || item.Key.LargeImage == null ? " (no image)" : "")));
                }
            }
        }

        /// <summary>Presses a button of an attached tab, as a click on the ribbon does.</summary>
        private static void Click(string id)
        {
            RibbonButton button = ComponentManager.Ribbon == null ? null : ComponentManager.Ribbon.Tabs
                .SelectMany(tab => tab.Panels).SelectMany(panel => Items(panel.Source.Items, 0))
                .Select(item => item.Key as RibbonButton).FirstOrDefault(b => b != null && b.Id == id);
            if (button == null)
                Console.WriteLine("No such button: " + id);
            else
                button.CommandHandler.Execute(button);
        }

        /// <summary>The items with their depth; rows are flattened and row breaks left out.</summary>
        private static IEnumerable<KeyValuePair<RibbonItem, int>> Items(IEnumerable<RibbonItem> items, int depth)
        {
            foreach (RibbonItem item in items)
            {
                RibbonRowPanel row = item as RibbonRowPanel;
                RibbonSplitButton split = item as RibbonSplitButton;
                if (row != null)
                    foreach (KeyValuePair<RibbonItem, int> inner in Items(row.Items, depth))
                        yield return inner;
                else if (!(item is RibbonRowBreak))
                    yield return new KeyValuePair<RibbonItem, int>(item, depth);
                if (split != null)
                    foreach (KeyValuePair<RibbonItem, int> inner in Items(split.Items, depth + 1))
                        yield return inner;
            }
        }
    }
}
