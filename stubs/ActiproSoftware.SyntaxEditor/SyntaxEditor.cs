// Stand-in for the commercial editor control: a RichTextBox that shows a Document, coloured by token, with a margin that shows the line indicators.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// Shows a Document in a RichTextBox. Each change of the document is drawn again with the
    /// language's token colours, keeping the selection and the scroll position; each edit typed
    /// into the box goes into the document as an undoable edit (a read-only document refuses it and
    /// the box is drawn back). Mono's box draws no text background, so a marked line is drawn as a
    /// band of the indicator's colour in a margin beside it; the margin also shows the outlining.
    /// </summary>
    public class SyntaxEditor : Control
    {
        #region Fields
        /// <summary>
        /// The line indicator keys the margin draws, the last winning, and their colours.
        /// </summary>
        static readonly string[] IndicatorKeys = { "Bookmark", "Breakpoint", "CurrentStatement" };
        static readonly Color[] IndicatorColors = { Color.LightBlue, Color.Red, Color.Yellow };
        const int IndicatorWidth = 12;

        readonly EditorBox _box;
        readonly Control _margin;
        readonly EditorView _view;
        Document _document;
        bool _showing;
        bool _editingFromBox;
        bool _showPending;
        bool _showingPopup;
        int _mouseHoverOffset = -1;
        #endregion

        public SyntaxEditor()
        {
            _box = new EditorBox { Dock = DockStyle.Fill, WordWrap = false, AcceptsTab = true, HideSelection = false, DetectUrls = false };
            _box.Editor = this;
            _box.TextChanged += OnBoxTextChanged;
            _box.KeyDown += (s, e) => OnKeyDown(e);
            _box.KeyPress += (s, e) => OnKeyPress(e);
            _box.Click += (s, e) => OnClick(e);
            _box.LostFocus += (s, e) =>
            {
                if (!_showingPopup)
                    base.OnLostFocus(e);
            };
            _box.MouseMove += (s, e) => SetMouseHoverOffset(OffsetAt(e.Location));
            _box.MouseLeave += (s, e) => SetMouseHoverOffset(-1);
            _box.VScroll += (s, e) => _margin.Invalidate();
            _margin = new Control { Dock = DockStyle.Left, Width = IndicatorWidth + 18, BackColor = SystemColors.Control };
            _margin.Paint += OnMarginPaint;
            Controls.Add(_box);
            Controls.Add(_margin);
            _view = new EditorView(this, _box);
            Document = new Document();
        }

        #region Properties and events
        /// <summary>
        /// Gets or sets the document shown; setting one shows it from its start.
        /// </summary>
        public Document Document
        {
            get { return _document; }
            set
            {
                if (_document != null)
                {
                    _document.TextChanged -= OnDocumentChanged;
                    _document.LineIndicators.Changed -= OnLineIndicatorsChanged;
                }
                _document = value ?? new Document();
                _document.TextChanged += OnDocumentChanged;
                _document.LineIndicators.Changed += OnLineIndicatorsChanged;
                ShowDocument(false);
            }
        }

        public EditorView SelectedView
        {
            get { return _view; }
        }

        /// <summary>
        /// Gets the offset of the character under the mouse; -1 when there is none.
        /// </summary>
        public int MouseHoverOffset
        {
            get { return _mouseHoverOffset; }
        }

        public event EventHandler MouseHoverOffsetChanged;
        #endregion

        #region Control
        /// <summary>
        /// Draws the document again, with the tokens its language gives now.
        /// </summary>
        public override void Refresh()
        {
            ShowDocument(true);
            base.Refresh();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            _box.Font = Font;
            ShowDocument(true);
        }

        /// <summary>
        /// Focuses the box straight away, so a box that has the focus keeps it.
        /// </summary>
        public new bool Focus()
        {
            return _box.Focus();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            _box.Focus();
        }

        /// <summary>
        /// The editor itself only loses the focus to its box, so LostFocus is raised when the box loses it.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
        }

        /// <summary>
        /// Shows a popup below the caret while the box keeps the focus: Mono gives a shown form the
        /// focus, so it goes straight back to the box, and LostFocus is not raised for it.
        /// </summary>
        internal void ShowPopup(Form popup)
        {
            popup.Location = _view.GetCaretScreenLocation();
            _showingPopup = true;
            try
            {
                popup.Show();
                _box.Focus();
            }
            finally
            {
                _showingPopup = false;
            }
        }
        #endregion

        #region Document and box
        /// <summary>
        /// A change typed into the box is drawn once the box has finished with the key (once for
        /// all keys waiting). After an undo or redo the caret goes to the end of the text it put back.
        /// </summary>
        void OnDocumentChanged(object sender, EventArgs e)
        {
            if (!_editingFromBox)
            {
                ShowDocument(true);
                if (_document.UndoCaretOffset >= 0)
                    _view.SelectRange(_document.UndoCaretOffset, 0);
            }
            else if (IsHandleCreated && !_showPending)
            {
                _showPending = true;
                BeginInvoke((MethodInvoker)delegate
                {
                    _showPending = false;
                    if (!IsDisposed)
                        ShowDocument(true);
                });
            }
        }

        /// <summary>
        /// Puts the one changed stretch of the box's text into the document.
        /// </summary>
        void OnBoxTextChanged(object sender, EventArgs e)
        {
            if (_showing)
                return;
            string oldText = _document.Text, newText = _box.Text;
            int prefix = 0;
            while (prefix < oldText.Length && prefix < newText.Length && oldText[prefix] == newText[prefix])
                prefix++;
            int suffix = 0;
            while (suffix < oldText.Length - prefix && suffix < newText.Length - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
                suffix++;
            _editingFromBox = true;
            try
            {
                if (!_document.ReplaceText(prefix, oldText.Length - prefix - suffix, newText.Substring(prefix, newText.Length - prefix - suffix)))
                    OnDocumentChanged(this, EventArgs.Empty);
            }
            finally
            {
                _editingFromBox = false;
            }
        }

        /// <summary>
        /// Fills the box from the document; keepView keeps the selection and the scroll position,
        /// otherwise the view goes to the start.
        /// </summary>
        void ShowDocument(bool keepView)
        {
            int start = keepView ? _view.SelectionStartOffset : 0, end = keepView ? _view.SelectionEndOffset : 0;
            int line = keepView ? _view.FirstVisibleDisplayLineIndex : 0, x = keepView ? _view.FirstVisibleX : 0;
            _showing = true;
            try
            {
                _box.Rtf = BuildRtf();
            }
            finally
            {
                _showing = false;
            }
            _view.Select(start, end - start);
            _view.FirstVisibleDisplayLineIndex = line;
            _view.FirstVisibleX = x;
            _margin.Invalidate();
        }

        /// <summary>
        /// Writes the text as RTF, a colour per token.
        /// </summary>
        string BuildRtf()
        {
            string text = _document.Text;
            List<Color> colors = new List<Color>();
            int[] fore = new int[text.Length];
            foreach (IToken token in _document.Tokens)
            {
                int index = ColorIndex(colors, _document.Language.GetTokenColor(token.ID));
                for (int i = token.StartOffset; i < token.EndOffset && i < text.Length; i++)
                    fore[i] = index;
            }
            StringBuilder body = new StringBuilder();
            int foreColor = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (fore[i] != foreColor)
                    body.Append(@"\cf").Append(foreColor = fore[i]).Append(' ');
                char c = text[i];
                if (c == '\n')
                    body.Append("\\par\n");
                else if (c == '\\' || c == '{' || c == '}')
                    body.Append('\\').Append(c);
                else if (c == '\t')
                    body.Append(@"\tab ");
                else if (c > 127)
                    body.Append(@"\u").Append((short)c).Append('?');
                else
                    body.Append(c);
            }
            StringBuilder table = new StringBuilder(@"{\colortbl ;");
            foreach (Color color in colors)
                table.Append(@"\red").Append(color.R).Append(@"\green").Append(color.G).Append(@"\blue").Append(color.B).Append(';');
            return @"{\rtf1\ansi" + table + "}" + body + "}";
        }

        /// <summary>
        /// Gets the colour's index in the RTF colour table (from 1), adding it when new.
        /// </summary>
        static int ColorIndex(List<Color> colors, Color color)
        {
            int index = colors.FindIndex(c => c.ToArgb() == color.ToArgb());
            if (index < 0)
            {
                colors.Add(color);
                index = colors.Count - 1;
            }
            return index + 1;
        }
        #endregion

        #region Margin
        void OnLineIndicatorsChanged(object sender, EventArgs e)
        {
            _margin.Invalidate();
        }

        /// <summary>
        /// Draws a band in the indicator's colour beside each marked line, and the outlining beside
        /// the bands.
        /// </summary>
        void OnMarginPaint(object sender, PaintEventArgs e)
        {
            int top = _margin.PointToClient(_box.PointToScreen(Point.Empty)).Y;
            for (int k = 0; k < IndicatorKeys.Length; k++)
                using (Brush brush = new SolidBrush(IndicatorColors[k]))
                    foreach (int line in _document.LineIndicators.GetLines(IndicatorKeys[k]))
                        if (line < _document.LineCount)
                            e.Graphics.FillRectangle(brush, 0, top + LineTop(_document.GetLineStartOffset(line)), IndicatorWidth, _box.Font.Height);
            DrawOutlining(e.Graphics, _document.SemanticParseData as AstNodeBase, top, 0);
        }

        /// <summary>
        /// Draws a thin bracket from the first line to the last of each collapsible node under node
        /// whose indicator is visible; a nested one stands further right (up to four columns).
        /// </summary>
        void DrawOutlining(Graphics graphics, AstNodeBase node, int top, int depth)
        {
            if (node == null)
                return;
            foreach (IAstNode child in node.ChildNodes)
            {
                ICollapsibleNode collapsible = child as ICollapsibleNode;
                bool shown = collapsible != null && collapsible.IsCollapsible && collapsible.IndicatorVisible;
                if (shown)
                {
                    int x = IndicatorWidth + 2 + 4 * Math.Min(depth, 3);
                    int first = top + LineTop(child.TextRange.StartOffset) + 2;
                    int last = top + LineTop(child.TextRange.EndOffset) + _box.Font.Height - 2;
                    graphics.DrawLines(Pens.Gray, new[] { new Point(x + 3, first), new Point(x, first), new Point(x, last), new Point(x + 3, last) });
                }
                DrawOutlining(graphics, child as AstNodeBase, top, shown ? depth + 1 : depth);
            }
        }

        /// <summary>
        /// Gets the top, in the box, of the line that holds an offset.
        /// </summary>
        int LineTop(int offset)
        {
            return _box.GetPositionFromCharIndex(_document.GetLineStartOffset(_document.GetLineIndex(offset))).Y;
        }
        #endregion

        #region Mouse
        /// <summary>
        /// Gets the offset of the character at a point of the box; -1 when the point is beside the text.
        /// </summary>
        int OffsetAt(Point point)
        {
            int offset = _box.GetCharIndexFromPosition(point);
            if (offset < 0 || offset >= _document.Text.Length)
                return -1;
            Point at = _box.GetPositionFromCharIndex(offset);
            int size = _box.Font.Height;
            return Math.Abs(point.X - at.X) <= size && point.Y >= at.Y && point.Y < at.Y + size ? offset : -1;
        }

        void SetMouseHoverOffset(int offset)
        {
            if (offset == _mouseHoverOffset)
                return;
            _mouseHoverOffset = offset;
            MouseHoverOffsetChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// The box: its undo and redo keys work on the document, and it shows the document again
        /// once it has a handle (Mono's box drops the colours when it makes one).
        /// </summary>
        class EditorBox : RichTextBox
        {
            public SyntaxEditor Editor;

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                Editor.ShowDocument(true);
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                if (keyData == (Keys.Control | Keys.Z))
                    Editor.Document.Undo();
                else if (keyData == (Keys.Control | Keys.Y))
                    Editor.Document.Redo();
                else
                    return base.ProcessCmdKey(ref msg, keyData);
                return true;
            }
        }
    }
}
