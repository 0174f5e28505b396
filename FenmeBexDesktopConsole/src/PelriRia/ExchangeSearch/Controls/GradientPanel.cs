/*
 * A panel that paints its background with a two-color linear gradient, plus a designer editor that
 * previews the same gradient. The panel keeps one brush sized to its client area and rebuilds it
 * whenever the size or the gradient settings change, subscribing to the GradientFill's change
 * event for the settings. OnPaintBackground draws the normal background first and then the brush
 * over the whole client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PelriRia.ExchangeSearch.Controls
{
    public class GradientPanel : Panel
    {
        /// <summary>
        /// Content serialization makes the designer write the fill's own properties. Setting a new
        /// fill moves the change subscription from the old object to the new one and repaints; a
        /// null value throws when subscribing, after the old subscription is already removed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GradientFill GradientFill
        {
            get { return gradient; }
            set
            {
                gradient.GradientChanged -= GradientChanged;
                gradient = value;
                gradient.GradientChanged += GradientChanged;
                CreateBrush();
                this.Invalidate();
            }
        }
        private LinearGradientBrush brush;
        private GradientFill gradient = new GradientFill();

        public GradientPanel()
        {
            InitializeComponent();
            // ResizeRedraw makes a resize repaint the whole panel, since the gradient spans all of
            // it.
            this.ResizeRedraw = true;
            this.SizeChanged += GradientPanel_SizeChanged;
            gradient.GradientChanged += GradientChanged;
            CreateBrush();
        }
        /// <summary>
        /// The brush is tied to the current client rectangle, so it is rebuilt on every size
        /// change; an empty area leaves no brush, and painting then shows only the plain
        /// background.
        /// </summary>
        private void CreateBrush()
        {
            if (brush != null)
                brush.Dispose();
            brush = null;
            if (this.ClientRectangle.Width == 0 || this.ClientRectangle.Height == 0)
                return;
            brush = new LinearGradientBrush(this.ClientRectangle, gradient.ColorA, gradient.ColorB, gradient.GradientFillStyle);
        }
        private void GradientChanged(object sender, EventArgs e)
        {
            CreateBrush();
            this.Invalidate();
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (brush != null)
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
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
            // The panel owns the brush, so the brush is released together with the panel.
            if (disposing && brush != null)
                brush.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
    /// <summary>
    /// Lets the property grid draw a small swatch of a GradientFill value using its two colors and
    /// its fill style.
    /// </summary>
    public class GradientFillEditor : System.Drawing.Design.UITypeEditor
    {
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e)
        {
            GradientFill gradientFill = (GradientFill)e.Value;
            using (LinearGradientBrush brush = new LinearGradientBrush(e.Bounds, gradientFill.ColorA, gradientFill.ColorB, gradientFill.GradientFillStyle))
                e.Graphics.FillRectangle(brush, e.Bounds);
        }
    }
}
