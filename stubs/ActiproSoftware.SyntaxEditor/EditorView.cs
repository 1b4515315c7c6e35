// Stand-in for the commercial editor control's view: the selection, caret, scroll position and clipboard commands of a SyntaxEditor.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// The view of a SyntaxEditor over its RichTextBox. Offsets are those of the document's text;
    /// the caret is at the end of the selection.
    /// </summary>
    public class EditorView
    {
        readonly SyntaxEditor _editor;
        readonly RichTextBox _box;

        internal EditorView(SyntaxEditor editor, RichTextBox box)
        {
            _editor = editor;
            _box = box;
        }

        #region Selection
        public int SelectionStartOffset
        {
            get { return _box.SelectionStart; }
        }

        /// <summary>
        /// Mono's box counts each line break of the selection twice in SelectionLength, so the end
        /// is taken from the selected text.
        /// </summary>
        public int SelectionEndOffset
        {
            get { return _box.SelectionStart + _box.SelectedText.Length; }
        }

        public int CaretOffset
        {
            get { return SelectionEndOffset; }
        }

        /// <summary>
        /// Selects length characters from offset (both kept inside the text), puts the caret after
        /// them and scrolls it into view.
        /// </summary>
        public void SelectRange(int offset, int length)
        {
            Select(offset, length);
            _box.ScrollToCaret();
        }

        /// <summary>
        /// Selects without scrolling. Mono's box can miss a selection made from another one over a
        /// line break, so the caret goes to the start first.
        /// </summary>
        internal void Select(int offset, int length)
        {
            int textLength = _editor.Document.Text.Length;
            offset = Math.Max(0, Math.Min(offset, textLength));
            _box.Select(offset, 0);
            _box.Select(offset, Math.Max(0, Math.Min(length, textLength - offset)));
        }

        /// <summary>
        /// Gets the selected text; setting it replaces the selection as one edit and puts the caret
        /// after the new text.
        /// </summary>
        public string SelectedText
        {
            get { return _editor.Document.Text.Substring(SelectionStartOffset, SelectionEndOffset - SelectionStartOffset); }
            set
            {
                int start = SelectionStartOffset;
                value = (value ?? "").Replace("\r\n", "\n");
                if (_editor.Document.ReplaceText(start, SelectionEndOffset - start, value))
                    SelectRange(start + value.Length, 0);
            }
        }

        public void SelectAll()
        {
            Select(0, _editor.Document.Text.Length);
        }
        #endregion

        #region Scrolling
        /// <summary>
        /// Gets or sets the line at the top of the view (0-based).
        /// </summary>
        public int FirstVisibleDisplayLineIndex
        {
            get { return _box.GetLineFromCharIndex(_box.GetCharIndexFromPosition(new Point(1, 1))); }
            set
            {
                int lineStart = _editor.Document.GetLineStartOffset(Math.Max(0, value));
                Scroll("vscroll", _box.GetPositionFromCharIndex(lineStart).Y - _box.GetPositionFromCharIndex(0).Y);
            }
        }

        /// <summary>
        /// Gets or sets how far, in pixels, the view is scrolled to the right.
        /// </summary>
        public int FirstVisibleX
        {
            get
            {
                ScrollBar bar = ScrollBarOf("hscroll");
                return bar != null ? bar.Value : 0;
            }
            set { Scroll("hscroll", value); }
        }

        /// <summary>
        /// Mono's text box keeps its scroll bars private and takes no scroll message, so the view
        /// moves the bar itself; the box follows the bar's value.
        /// </summary>
        ScrollBar ScrollBarOf(string name)
        {
            FieldInfo field = typeof(TextBoxBase).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? field.GetValue(_box) as ScrollBar : null;
        }

        void Scroll(string name, int value)
        {
            ScrollBar bar = ScrollBarOf(name);
            if (bar != null)
                bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum));
        }
        #endregion

        #region Points
        /// <summary>
        /// Gets the screen point just below the caret, where popups go.
        /// </summary>
        public Point GetCaretScreenLocation()
        {
            Point caret = _box.GetPositionFromCharIndex(CaretOffset);
            return _box.PointToScreen(new Point(caret.X, caret.Y + _box.Font.Height));
        }
        #endregion

        #region Clipboard and delete
        public void CopyToClipboard()
        {
            if (SelectionEndOffset > SelectionStartOffset)
                Clipboard.SetText(SelectedText);
        }

        public void CutToClipboard()
        {
            if (SelectionEndOffset > SelectionStartOffset && !_editor.Document.ReadOnly)
            {
                CopyToClipboard();
                SelectedText = "";
            }
        }

        public void PasteFromClipboard()
        {
            if (Clipboard.ContainsText())
                SelectedText = Clipboard.GetText();
        }

        /// <summary>
        /// Deletes the selection, or the character after the caret when nothing is selected.
        /// </summary>
        public void Delete()
        {
            if (SelectionEndOffset > SelectionStartOffset)
                SelectedText = "";
            else if (CaretOffset < _editor.Document.Text.Length)
                _editor.Document.ReplaceText(CaretOffset, 1, "");
        }
        #endregion
    }
}
