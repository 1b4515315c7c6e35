// Stand-in for the commercial grid library's scroll tips: the tip, its size and the feedback raised while the view scrolls.
namespace Syncfusion.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Raised when the view scrolls vertically; the handler may change the tip's Text and Size.
    /// </summary>
    public class ScrollTipFeedbackEventArgs : EventArgs
    {
        public string Text { get; set; }
        public Size Size { get; set; }
    }

    public delegate void ScrollTipFeedbackEventHandler(object sender, ScrollTipFeedbackEventArgs e);

    /// <summary>
    /// A plain tip, a label on the owner, shown while the vertical thumb is dragged.
    /// </summary>
    public class ScrollTip
    {
        readonly Control _owner;
        readonly Label _tip = new Label { BorderStyle = BorderStyle.FixedSingle, BackColor = SystemColors.Info, TextAlign = ContentAlignment.MiddleCenter, Visible = false };

        internal ScrollTip(Control owner)
        {
            _owner = owner;
            owner.Controls.Add(_tip);
        }

        /// <summary>
        /// Shows the feedback's text at its size, with its right edge at the point and its middle at the point's height.
        /// </summary>
        internal void Show(ScrollTipFeedbackEventArgs e, Point at)
        {
            _tip.Text = e.Text;
            _tip.Bounds = new Rectangle(at.X - e.Size.Width, Math.Max(0, at.Y - e.Size.Height / 2), e.Size.Width, e.Size.Height);
            _tip.Visible = true;
            _tip.BringToFront();
        }

        internal bool Visible => _tip.Visible;

        internal void Hide() => _tip.Visible = false;

        public Size GetPreferredSize(string text)
        {
            Size size = TextRenderer.MeasureText(text ?? string.Empty, _owner.Font);
            return new Size(size.Width + 6, size.Height + 4);
        }
    }
}
