/*
 * Runs a ribbon button's command. Execute takes the button's CommandParameter text, puts the
 * cancel characters from GetCancels in front of it, and sends the result to the active drawing's
 * command line without echo.
 */
using System;
using System.Windows.Controls;
using Autodesk.Windows;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;

namespace MPTRibbon
{
    public class AdskCommandHandler : ICommand
    {
        public bool CanExecute(object parameter)
        { return true; }
        event EventHandler ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }
        public void Execute(object parameter)
        {
            // Any parameter that is not a RibbonButton is ignored.
            RibbonButton button = parameter as RibbonButton;
            if (button != null)
            {
                string cmd = button.CommandParameter.ToString();

                // Send commands to AutoCAD.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(GetCancels()+cmd, true, false, false);
            }
        }
        /// <summary>
        /// Adds one \x03 (Ctrl+C) for each active command listed in CMDNAMES, split on apostrophes.
        /// "LINE'ZOOM" gives two; an empty value gives none.
        /// </summary>
        private string GetCancels()
        {
            string cancels = "";
            string cmdnames = (string) Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CMDNAMES");
            if (cmdnames.Length > 0)
            {
                int cnt = cmdnames.Split('\'').Length;
                for (int i = 0; i < cnt; ++i)
                   cancels += '\x03';
            }
            return cancels;
        }
    }
}
