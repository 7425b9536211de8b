// A stand-in for AutoCAD's ribbon classes and for the two WPF types that MPTRibbon names, not
// the real ribbon: it draws nothing, and the console host prints and presses what it holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard, Large }

    public enum RibbonItemResizeStyles { NoResize }

    public static class ComponentManager
    {
        /// <summary>Null until the host has drawn its ribbon.</summary>
        public static RibbonControl Ribbon { get; internal set; }
    }

    public class RibbonControl
    {
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        public List<RibbonTab> Tabs { get { return tabs; } }

        public RibbonTab ActiveTab { get; set; }
    }

    public class RibbonTab
    {
        private readonly List<RibbonPanel> panels = new List<RibbonPanel>();

        public string Title { get; set; }

        public string Id { get; set; }

        public List<RibbonPanel> Panels { get { return panels; } }
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        public string Title { get; set; }

        public List<RibbonItem> Items { get { return items; } }
    }

    public class RibbonItem
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public RibbonItemSize Size { get; set; }

        public RibbonItemResizeStyles ResizeStyle { get; set; }

        public bool ShowText { get; set; }

        public bool ShowImage { get; set; }

        public BitmapImage Image { get; set; }

        public BitmapImage LargeImage { get; set; }
    }

    public class RibbonRowPanel : RibbonItem
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        public List<RibbonItem> Items { get { return items; } }
    }

    public class RibbonRowBreak : RibbonItem
    {
    }

    public class RibbonButton : RibbonItem
    {
        public Orientation Orientation { get; set; }

        public object CommandParameter { get; set; }

        public ICommand CommandHandler { get; set; }
    }

    public class RibbonSplitButton : RibbonButton
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        public bool IsSplit { get; set; }

        public bool IsSynchronizedWithCurrentItem { get; set; }

        public List<RibbonItem> Items { get { return items; } }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Horizontal, Vertical }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>Holds the image's bytes undecoded; nothing here draws them.</summary>
    public class BitmapImage
    {
        private byte[] bytes;

        public BitmapImage() { }

        /// <summary>
        /// Reads pack://application:,,,/&lt;Assembly&gt;;component/&lt;path&gt; from the loaded
        /// assembly's &lt;Assembly&gt;.g.resources, where WPF keeps the path lower-cased.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            string path = Uri.UnescapeDataString(uriSource.AbsolutePath).TrimStart('/');
            string assemblyName = path.Substring(0, path.IndexOf(";component/"));
            string part = path.Substring(assemblyName.Length + ";component/".Length).ToLowerInvariant();
            // Only an assembly already loaded into the domain is searched, unlike WPF, which loads
            // the assembly that the pack URI names; so the icon assembly has to be loaded before
            // the first image is built.
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            Stream resources = assembly == null ? null : assembly.GetManifestResourceStream(assemblyName + ".g.resources");
            if (resources != null)
                using (ResourceReader reader = new ResourceReader(resources))
                {
                    IDictionaryEnumerator entry = reader.GetEnumerator();
                    while (bytes == null && entry.MoveNext())
                        if ((string)entry.Key == part)
                            bytes = ReadAll((Stream)entry.Value);
                }
            if (bytes == null)
                throw new IOException("Cannot locate resource '" + part + "'.");
        }

        public int DecodePixelHeight { get; set; }

        public int DecodePixelWidth { get; set; }

        public Stream StreamSource { get; set; }

        /// <summary>
        /// BeginInit does nothing and EndInit only copies the stream's bytes: unlike WPF, nothing
        /// is decoded, so DecodePixelWidth and DecodePixelHeight have no effect and a stream that
        /// holds no image still succeeds.
        /// </summary>
        public void BeginInit() { }

        public void EndInit()
        {
            if (StreamSource == null)
                throw new InvalidOperationException("No image source was set.");
            bytes = ReadAll(StreamSource);
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
