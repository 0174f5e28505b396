using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelriRia.ExchangeSearch.Controls
{
    public class GradientPanel : Panel
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GradientFill GradientFill
        {
            get { return gradient; }
            set
            {
                gradient = value;
                gradient.GradientChanged += GradientChanged;
                this.Invalidate();
            }
        }
        private LinearGradientBrush brush;
        private GradientFill gradient = new GradientFill();

        public GradientPanel()
        {
            InitializeComponent();
            this.ResizeRedraw = true;
            this.SizeChanged += GradientPanel_SizeChanged;
            CreateBrush();
        }
        private void CreateBrush()
        {
            if (brush != null)
                brush.Dispose();
            Rectangle rect = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
            brush = new LinearGradientBrush(rect, gradient.ColorA, gradient.ColorB, gradient.GradientFillStyle);
        }
        private void GradientChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }
        private void GradientPanel_SizeChanged(object sender, EventArgs e)
        {
            CreateBrush();
        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
    public class GradientFillEditor : System.Drawing.Design.UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            GradientFill g = (GradientFill)e.Value;
            LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, g.ColorA, g.ColorB, g.GradientFillStyle);
            e.Graphics.FillRectangle(brush, e.Bounds);
        }
    }
}
