using System;
using System.Reflection;
using System.Diagnostics;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;
using System.IO;

namespace MPTRibbon
{
    /// <summary>
    /// Runs when the assembly loads: prints a banner and starts the document reactors that complete
    /// deferred tab creation.
    /// </summary>
    public class Initialization : IExtensionApplication
    {
        #region Fields

        static internal string ProgramLocation = "";

        #endregion

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string lpModuleName);

        public void Initialize()
        {
            // Get this assembly
            System.Reflection.Assembly thisAssem = System.Reflection.Assembly.GetExecutingAssembly();

            // Get the Title attribute
            object[] attributes = thisAssem.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            // Falls back to an empty title unless exactly one AssemblyTitle attribute is present.
            string title = (attributes.Length == 1) ? ((AssemblyTitleAttribute)attributes[0]).Title : "";

            // Get the version info
            FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(thisAssem.Location);

            // Display a welcome message
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // No drawing may be open at load time; the banner is then skipped.
            if (doc != null)
                doc.Editor.WriteMessage("\n" + title + " " + verInfo.FileVersion + " Loaded\nCommand: MPTShowRibbon\n");

            // Save program location for later use
            ProgramLocation = System.IO.Path.GetDirectoryName(thisAssem.Location);

            // Start monitoring events
            Program.reactors = new MPTRibbon.Reactors();
        }

        public void Terminate()
        { }
    }
}
