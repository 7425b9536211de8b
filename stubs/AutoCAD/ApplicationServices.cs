// A stand-in for AutoCAD's documents and application, not AutoCAD itself: the members that
// MPTRibbon calls, plus the internal ones that the console host in Host.cs drives them with.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }

        public string GlobalCommandName { get; private set; }
    }

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document) { Document = document; }

        public Document Document { get; private set; }
    }

    public class Document
    {
        internal readonly string Name;
        /// <summary>Commands waiting at their prompts, innermost last.</summary>
        internal readonly List<string> ActiveCommands = new List<string>();

        internal Document(string name)
        {
            Name = name;
            Editor = new Editor();
        }

        public Editor Editor { get; private set; }

        public event CommandEventHandler CommandEnded;

        internal void EndCommand(string globalCommandName)
        {
            if (CommandEnded != null)
                CommandEnded(this, new CommandEventArgs(globalCommandName));
        }

        /// <summary>
        /// Each leading Ctrl+C cancels the innermost active command; the rest arrives on the
        /// command line.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            // Unlike AutoCAD, which queues the string to run as commands once the command line is
            // free, this stub runs nothing and ignores the three flags: it pops one active command
            // for each leading Ctrl+C and echoes the rest.
            int start = 0;
            for (; start < command.Length && command[start] == '\x03'; ++start)
            {
                if (ActiveCommands.Count > 0)
                    ActiveCommands.RemoveAt(ActiveCommands.Count - 1);
                Editor.WriteMessage("*Cancel*\n");
            }
            Editor.WriteMessage(command.Substring(start) + "\n");
        }
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents = new List<Document>();

        public Document MdiActiveDocument { get; private set; }

        public event DocumentCollectionEventHandler DocumentCreated;

        /// <summary>Opens the next drawing and makes it the active one.</summary>
        internal Document Add()
        {
            Document document = new Document("Drawing" + (documents.Count + 1));
            documents.Add(document);
            if (DocumentCreated != null)
                DocumentCreated(this, new DocumentCollectionEventArgs(document));
            MdiActiveDocument = document;
            return document;
        }

        public IEnumerator GetEnumerator()
        {
            return documents.GetEnumerator();
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly DocumentCollection documentManager = new DocumentCollection();

        public static DocumentCollection DocumentManager { get { return documentManager; } }

        /// <summary>Knows CMDNAMES only: the active drawing's commands, joined by apostrophes.</summary>
        public static object GetSystemVariable(string name)
        {
            if (string.Compare(name, "CMDNAMES", true) != 0)
                throw new ArgumentException("Unknown system variable " + name);
            return string.Join("'", documentManager.MdiActiveDocument.ActiveCommands);
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        internal Editor() { }

        public void WriteMessage(string message)
        {
            Console.Write(message);
        }
    }
}
