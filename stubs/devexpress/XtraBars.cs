// Stand-in for DevExpress.XtraBars (DevExpress WinForms, not served): the bar manager, its items and the
// popup menu that SelectCloudFolderForm uses. The form has no bars, so the dock controls stay empty;
// PopupMenu.ShowPopup shows a WinForms ContextMenuStrip of its items (Caption, Image, Enabled) and a
// click raises the item's ItemClick.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// Carries no data in this stub, unlike DevExpress, whose event arguments give the clicked Item
    /// and Link; a handler here has only the sender, the BarItem.
    /// </summary>
    public class ItemClickEventArgs : System.EventArgs
    {
        internal ItemClickEventArgs()
        {
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container?.Add(this);
        }

        public BarDockControls DockControls { get; } = new BarDockControls();

        public BarItems Items { get; } = new BarItems();

        /// <summary>
        /// Only stored in this stub; in DevExpress, setting Form makes the manager attach its bars
        /// and dock controls to that form.
        /// </summary>
        public Control Form { get; set; }

        public int MaxItemId { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class BarDockControls : Collection<BarDockControl>
    {
    }

    public class BarItems : Collection<BarItem>
    {
        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
            {
                Add(item);
            }
        }
    }

    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    public class BarItem : Component
    {
        public int Id { get; set; }

        public string Name { get; set; }

        // Set from the form's resources.
        public string Caption { get; set; }

        public bool Enabled { get; set; } = true;

        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public event ItemClickEventHandler ItemClick;

        internal void OnItemClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }

        public Image LargeImage { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        internal BarItem Item { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        public void AddRange(LinkPersistInfo[] links)
        {
            foreach (LinkPersistInfo link in links)
            {
                Add(link);
            }
        }
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip menu;

        public PopupMenu(IContainer container)
        {
            container?.Add(this);
        }

        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public BarManager Manager { get; set; }

        public string Name { get; set; }

        // Shows the items at a point on the screen.
        public void ShowPopup(Point p)
        {
            menu?.Dispose();
            menu = new ContextMenuStrip();
            foreach (LinkPersistInfo link in LinksPersistInfo)
            {
                BarItem item = link.Item;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption, item.ImageOptions.Image, (s, e) => item.OnItemClick())
                {
                    Enabled = item.Enabled,
                };
                menu.Items.Add(menuItem);
            }
            menu.Show(p);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                menu?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
