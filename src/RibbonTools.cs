/*
 * Builds ribbon content. The constructor finds a tab by title or creates one, and callers then
 * attach panels, row panels, split buttons and buttons to it. A new tab goes straight onto the
 * ribbon when the ribbon control exists; otherwise the object registers itself with
 * Program.reactors, whose handler later calls AddDeferred. Every button gets icons by image key,
 * the command text as CommandParameter, and an AdskCommandHandler that sends that text on click.
 */
using System;
using System.Diagnostics;
using Autodesk.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.IO;

namespace MPTRibbon
{
    public class RibbonTools
    {
        public RibbonTab tab { get; set; }
        /// <summary>
        /// True only when the constructor found an existing tab with the title; tab then points to
        /// that tab and nothing new is created.
        /// </summary>
        public bool TabExists { get; set; }

        /// <summary>
        /// Setting both decode sizes decodes the image at size by size pixels.
        /// </summary>
        public static BitmapImage ImageFromBuffer(byte[] bytes, int size)
        {
            MemoryStream stream = new MemoryStream(bytes);
            var image = new BitmapImage();
            image.BeginInit();
            image.DecodePixelHeight = size;
            image.DecodePixelWidth = size;
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }

        public RibbonTools(string title, string id)
        {
            tab = HasTab(title); 
            if (tab != null)   // Skip it if the Ribbon is already there
            {
                TabExists = true;
                return;
            }

            tab = new RibbonTab();
            tab.Title = title;
            tab.Id = id;
            TabExists = false;

            RibbonControl ctrl = ComponentManager.Ribbon;
            if (ctrl == null)           // Defer creation until after AutoCAD has drawn the ribbon
            {
                // Needs Program.reactors to exist, which Initialize arranges. The tab waits there
                // until a later RIBBON command ends.
                Program.reactors.DeferredRibbon = this;
            }
            else
                ctrl.Tabs.Add(tab);
        }

        /// <summary>
        /// Returns true only when the tab was added. It returns false when a tab with the same
        /// title is already present or the ribbon control is still missing, which keeps the request
        /// pending.
        /// </summary>
        public bool AddDeferred()
        {
            RibbonTab rtab = HasTab(tab.Title);
            if (rtab != null)
                return false;

            RibbonControl ctrl = ComponentManager.Ribbon;
            if (ctrl == null)
                return false;
           
            ctrl.Tabs.Add(tab);
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive title match that returns the first hit; null when the ribbon
        /// control does not exist.
        /// </summary>
        public static RibbonTab HasTab(string title)
        {
            RibbonControl ctrl = ComponentManager.Ribbon;
            if (ctrl == null)
                return null;

            foreach (RibbonTab t in ctrl.Tabs)
                if (t.Title == title)
                    return t;

            return null;
        }

        public static RibbonPanel HasPanel(RibbonTab tab, string name)
        {
            foreach (RibbonPanel panel in tab.Panels)
                if (panel.Source.Title == name)
                    return panel;

            return null;
        }

        public RibbonRowPanel AddRow(RibbonPanel panel)
        {
            RibbonRowPanel r = new RibbonRowPanel();
            r.ResizeStyle = RibbonItemResizeStyles.NoResize;
            // Items go into the panel's Source, which holds the panel's content.
            panel.Source.Items.Add(r);

            return r;
        }

        public RibbonPanel AddPanel(string name)
        {
            RibbonPanelSource panelSource = new RibbonPanelSource();
            panelSource.Title = name;
            RibbonPanel panel = new RibbonPanel();
            panel.Source = panelSource;
            tab.Panels.Add(panel);

            return panel;
        }

        private RibbonButton AddButton(string image,string title, bool showtitle, Orientation orientation, RibbonItemSize size, string cmd)
        {
            RibbonButton button = new RibbonButton();
            button.Text = title;

            try
            {
                // Creating an object from MPTRibbonIcons makes that assembly load before the pack
                // URIs that name it are resolved.
                new MPTRibbonIcons.RibbonIcons();
                // For image key "PE", the large icon is icons/PE24.png and the small one is
                // icons/PE16.png in that assembly.
                button.LargeImage = new BitmapImage(new System.Uri(string.Format("pack://application:,,,/MPTRibbonIcons;component/icons/{0}24.png", image)));
                button.Image = new BitmapImage(new System.Uri(string.Format("pack://application:,,,/MPTRibbonIcons;component/icons/{0}16.png", image)));
            }
            catch
            {
                // A missing icon leaves the button without an image; the break happens only with a
                // debugger attached.
                if (Debugger.IsAttached)
                    Debugger.Break();
            }

            button.Orientation = orientation;
            button.Size = size;
            button.ShowText = showtitle;
            button.ShowImage = true;
            // "PE" gives the Id MPTPECLICK.
            button.Id = string.Format("MPT{0}CLICK",image);
            // AdskCommandHandler.Execute reads this text back with ToString and sends it.
            button.CommandParameter = cmd;
            button.CommandHandler = new AdskCommandHandler();
            button.ResizeStyle = RibbonItemResizeStyles.NoResize;

            return button;
        }

        public void AddButton(RibbonRowPanel row, string image, string title, bool showtitle, Orientation orientation, RibbonItemSize size, string cmd)
        {
            row.Items.Add(AddButton(image, title, showtitle, orientation, size, cmd));
        }

        /// <summary>
        /// Short form for row panels: large, horizontal, text hidden.
        /// </summary>
        public void AddButton(RibbonRowPanel row, string image, string title, string cmd)
        {
            row.Items.Add(AddButton(image, title, false, System.Windows.Controls.Orientation.Horizontal, RibbonItemSize.Large, cmd));
        }

        public void AddButton(RibbonSplitButton splitbutton, string image, string title, bool showtitle, Orientation orientation, RibbonItemSize size, string cmd)
        {
            splitbutton.Items.Add(AddButton(image, title, showtitle, orientation, size, cmd));
        }

        public RibbonSplitButton AddSplitButton(RibbonPanel panel, string title)
        {
           RibbonSplitButton splitbutton = new RibbonSplitButton();
           splitbutton.Text = title;
           splitbutton.IsSplit = true;
           splitbutton.Size = RibbonItemSize.Large;
           splitbutton.IsSynchronizedWithCurrentItem = true;
           panel.Source.Items.Add(splitbutton);

           return splitbutton;
        }
    }
}
