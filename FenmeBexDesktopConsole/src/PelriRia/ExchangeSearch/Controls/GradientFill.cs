/*
 * Holds two colours and a linear gradient direction that a panel can paint as its background. Each
 * setter stores the value and then raises GradientChanged, so a subscriber repaints after every
 * change, even when the new value equals the old one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace PelriRia.ExchangeSearch.Controls
{
    /// <summary>
    /// The two colours and direction of a GradientPanel's background; a change raises GradientChanged.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Editor(typeof(GradientFillEditor), typeof(UITypeEditor))]
    public class GradientFill
    {
        private Color colorA = Color.White;
        private Color colorB = SystemColors.Control;
        /// <summary>
        /// Starts at the enum's first value, Horizontal.
        /// </summary>
        private LinearGradientMode gradientFillStyle;

        public event EventHandler GradientChanged;

        public Color ColorA
        {
            get { return colorA; }
            set { colorA = value; OnGradientChanged(); }
        }

        public Color ColorB
        {
            get { return colorB; }
            set { colorB = value; OnGradientChanged(); }
        }

        public LinearGradientMode GradientFillStyle
        {
            get { return gradientFillStyle; }
            set { gradientFillStyle = value; OnGradientChanged(); }
        }

        private void OnGradientChanged()
        {
            // Without subscribers the event is null and nothing is raised.
            if (GradientChanged != null)
                GradientChanged(this, EventArgs.Empty);
        }
    }
}
