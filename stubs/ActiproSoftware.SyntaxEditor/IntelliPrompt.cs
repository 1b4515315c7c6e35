// Stand-in for the editor library's member list popup: a popup list at the caret whose chosen entry replaces the word there.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// An entry of a member list: the text it shows, and the text that choosing it inserts.
    /// </summary>
    public class IntelliPromptMemberListItem
    {
        public IntelliPromptMemberListItem(string text, string insertText)
        {
            Text = text;
            InsertText = insertText ?? text;
        }

        public string Text { get; }
        public string InsertText { get; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// A popup list of items, shown at the caret of a SyntaxEditor, sorted by text, while the editor
    /// keeps the focus and the text goes on taking what is typed. The editor's Up, Down, Page Up and
    /// Page Down keys move in the list; Enter, Tab or a double click chooses the selected entry;
    /// Escape, or the editor's losing the focus, closes it.
    /// </summary>
    public class IntelliPromptMemberList
    {
        #region Fields
        readonly Form _popup;
        readonly ListBox _list;
        int _offset;
        int _length;
        int _textLength;
        #endregion

        public IntelliPromptMemberList(SyntaxEditor editor)
        {
            Editor = editor;
            _list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            _popup = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                TopMost = true,
                Size = new Size(260, 160)
            };
            _popup.Controls.Add(_list);
            _list.DoubleClick += (s, e) => Complete();
            editor.KeyDown += OnEditorKeyDown;
            editor.LostFocus += (s, e) => Close();
            editor.Disposed += (s, e) => _popup.Dispose();
        }

        #region Properties
        protected SyntaxEditor Editor { get; }

        /// <summary>
        /// Gets the entries that the next Show lists.
        /// </summary>
        public List<IntelliPromptMemberListItem> Items { get; } = new List<IntelliPromptMemberListItem>();
        #endregion

        #region Operations
        /// <summary>
        /// Shows the entries that begin with the word around the caret (all of them when there is
        /// no word); choosing one replaces the word. False when no entry fits.
        /// </summary>
        public bool Show()
        {
            string text = Editor.Document.Text;
            int start = Math.Min(Editor.SelectedView.CaretOffset, text.Length);
            int end = start;
            while (start > 0 && IsWordChar(text[start - 1]))
                start--;
            while (end < text.Length && IsWordChar(text[end]))
                end++;
            return Show(start, end - start, text.Substring(start, end - start));
        }

        /// <summary>
        /// Shows the entries that begin with prefix at the caret; choosing one replaces the text at
        /// offset..offset+length, with what was typed meanwhile. False when no entry fits.
        /// </summary>
        protected bool Show(int offset, int length, string prefix)
        {
            List<IntelliPromptMemberListItem> items = Items.FindAll(i => i.Text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            if (items.Count == 0)
                return false;
            _offset = offset;
            _length = length;
            _textLength = Editor.Document.Text.Length;
            items.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.OrdinalIgnoreCase));
            _list.Items.Clear();
            _list.Items.AddRange(items.ToArray());
            _list.SelectedIndex = 0;
            Editor.ShowPopup(_popup);
            return true;
        }

        /// <summary>
        /// Closes the list and puts the selected entry's insert text in place of the word.
        /// </summary>
        void Complete()
        {
            IntelliPromptMemberListItem item = _list.SelectedItem as IntelliPromptMemberListItem;
            Close();
            if (item == null)
                return;
            if (Editor.Document.ReplaceText(_offset, _length + Editor.Document.Text.Length - _textLength, item.InsertText))
                Editor.SelectedView.SelectRange(_offset + item.InsertText.Length, 0);
            Editor.Focus();
        }

        void Close()
        {
            _popup.Hide();
        }
        #endregion

        /// <summary>
        /// Takes the list's keys from the editor while the list is shown.
        /// </summary>
        void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (!_popup.Visible)
                return;
            int page = Math.Max(1, _list.ClientSize.Height / _list.ItemHeight);
            switch (e.KeyCode)
            {
                case Keys.Up:
                    Move(-1);
                    break;
                case Keys.Down:
                    Move(1);
                    break;
                case Keys.PageUp:
                    Move(-page);
                    break;
                case Keys.PageDown:
                    Move(page);
                    break;
                case Keys.Enter:
                case Keys.Tab:
                    Complete();
                    break;
                case Keys.Escape:
                    Close();
                    break;
                default:
                    return;
            }
            e.SuppressKeyPress = true;
        }

        void Move(int count)
        {
            _list.SelectedIndex = Math.Max(0, Math.Min(_list.SelectedIndex + count, _list.Items.Count - 1));
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
