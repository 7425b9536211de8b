/*
 * Holds the Reactors instance that Initialize creates and RibbonTools uses for deferral.
 */
using Autodesk.AutoCAD.Runtime;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;

namespace MPTRibbon
{
    static class Program
    {
        static internal Reactors reactors;
    }
}
