// Stand-in for the commercial grid library's scroll tips: the tip's size and the feedback raised while the view scrolls.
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

    public class ScrollTip
    {
        readonly Control _owner;

        internal ScrollTip(Control owner)
        {
            _owner = owner;
        }

        public Size GetPreferredSize(string text)
        {
            Size size = TextRenderer.MeasureText(text ?? string.Empty, _owner.Font);
            return new Size(size.Width + 6, size.Height + 4);
        }
    }
}
