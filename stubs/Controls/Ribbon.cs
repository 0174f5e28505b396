// Replaces the ribbon of the RibbonWinForms library, which no registry serves: tabs of captioned
// panels of buttons and separators, drawn with a TabControl, group boxes and tool strips. It has only
// the members the console and its nodes use.
using System.Collections.ObjectModel;
using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// The tabs are a plain TabControl, and no orb, quick access toolbar or ribbon theme is drawn,
    /// unlike the library's Ribbon, which draws all of these itself.
    /// </summary>
    public class Ribbon : Control
    {
        private readonly TabControl tabControl = new TabControl();
        private int updating;

        public Ribbon()
        {
            Dock = DockStyle.Top;
            Height = 120;
            tabControl.Dock = DockStyle.Fill;
            Controls.Add(tabControl);
            Tabs = new RibbonCollection<RibbonTab>((index, tab) => tabControl.TabPages.Insert(index, tab.Page));
        }

        public Collection<RibbonTab> Tabs { get; private set; }

        /// <summary>
        /// Calls nest: layout resumes with the last ResumeUpdating, and extra resumes are ignored.
        /// </summary>
        public void SuspendUpdating()
        {
            if (updating++ == 0)
                SuspendLayout();
        }

        public void ResumeUpdating()
        {
            ResumeUpdating(true);
        }

        public void ResumeUpdating(bool invalidate)
        {
            if (updating == 0 || --updating > 0)
                return;
            ResumeLayout();
            if (invalidate)
                Invalidate(true);
        }
    }

    /// <summary>
    /// Shows what is added at once; nothing calls for removing.
    /// </summary>
    public class RibbonCollection<T> : Collection<T>
    {
        private readonly Action<int, T> inserted;

        internal RibbonCollection(Action<int, T> inserted)
        {
            this.inserted = inserted;
        }

        /// <summary>
        /// Only insertion reaches the controls. Remove, Clear or setting by index change this list
        /// but leave the tab page, group box or tool strip item shown, unlike the library's
        /// collections, which take a removed tab, panel or item off the ribbon.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            inserted(index, item);
        }
    }

    public class RibbonTab
    {
        internal readonly TabPage Page = new TabPage();
        private readonly FlowLayoutPanel flow = new FlowLayoutPanel();

        public RibbonTab(string text = null)
        {
            Page.Text = text;
            flow.Dock = DockStyle.Fill;
            flow.WrapContents = false;
            flow.AutoScroll = true;
            Page.Controls.Add(flow);
            Panels = new RibbonCollection<RibbonPanel>((index, panel) =>
            {
                flow.Controls.Add(panel.Box);
                flow.Controls.SetChildIndex(panel.Box, index);
            });
        }

        public string Text
        {
            get { return Page.Text; }
            set { Page.Text = value; }
        }

        public Collection<RibbonPanel> Panels { get; private set; }
    }

    /// <summary>
    /// Visible reads back what was set, whatever tab is shown.
    /// </summary>
    public class RibbonPanel
    {
        internal readonly GroupBox Box = new GroupBox();
        private readonly ToolStrip strip = new ToolStrip();
        private bool visible = true;

        public RibbonPanel(string text = null)
        {
            Box.Text = text;
            Box.AutoSize = true;
            Box.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.CanOverflow = false;
            strip.Location = new Point(3, 16);
            strip.Dock = DockStyle.None;
            strip.LayoutStyle = ToolStripLayoutStyle.Flow;
            Box.Controls.Add(strip);
            Items = new RibbonCollection<RibbonItem>((index, item) => strip.Items.Insert(index, item.Item));
        }

        public string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        public Collection<RibbonItem> Items { get; private set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Box.Visible = value; }
        }

        public bool Enabled
        {
            get { return Box.Enabled; }
            set { Box.Enabled = value; }
        }
    }

    /// <summary>
    /// Enabled reads back what was set, whatever the panel is.
    /// </summary>
    public abstract class RibbonItem
    {
        internal readonly ToolStripItem Item;
        private bool enabled = true;

        protected RibbonItem(ToolStripItem item)
        {
            Item = item;
        }

        public string Text
        {
            get { return Item.Text; }
            set { Item.Text = value; }
        }

        public bool Visible
        {
            get { return Item.Available; }
            set
            {
                Item.Available = value;
                // The tool strip and its group box do not resize by themselves for an item that
                // appears or goes.
                if (Item.Owner != null)
                {
                    Item.Owner.Size = Item.Owner.GetPreferredSize(Size.Empty);
                    Item.Owner.Parent?.PerformLayout();
                }
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Item.Enabled = value; }
        }
    }

    /// <summary>
    /// Shows Image (32x32) above the text, or SmallImage when there is no Image.
    /// </summary>
    public class RibbonButton : RibbonItem
    {
        private readonly ToolStripButton button;
        private Image image;
        private Image smallImage;

        public RibbonButton(string text = null)
            : base(new ToolStripButton(text))
        {
            button = (ToolStripButton)Item;
            button.TextImageRelation = TextImageRelation.ImageAboveText;
            button.ImageScaling = ToolStripItemImageScaling.None;
            button.Click += (sender, e) => PerformClick();
        }

        public Image Image
        {
            get { return image; }
            set { image = value; button.Image = value ?? smallImage; }
        }

        public Image SmallImage
        {
            get { return smallImage; }
            set { smallImage = value; button.Image = image ?? value; }
        }

        public string ToolTip
        {
            get { return button.ToolTipText; }
            set { button.ToolTipText = value; }
        }

        public bool CheckOnClick { get; set; }

        public bool Checked
        {
            get { return button.Checked; }
            set { button.Checked = value; }
        }

        public event EventHandler Click;

        public void PerformClick()
        {
            if (CheckOnClick)
                Checked = !Checked;
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class RibbonSeparator : RibbonItem
    {
        public RibbonSeparator()
            : base(new ToolStripSeparator())
        {
        }
    }
}
