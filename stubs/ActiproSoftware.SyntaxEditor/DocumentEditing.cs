// Stand-in for the commercial editor control's document editing: undo / redo, the modified and read-only flags, lines and line indicators.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// The editing half of the document. Every edit goes through ReplaceText, which keeps it for
    /// Undo; setting Text directly is a load: it starts a new undo history.
    /// </summary>
    public partial class Document
    {
        #region Fields
        private readonly Stack<TextEdit> undoStack = new Stack<TextEdit>();
        private readonly Stack<TextEdit> redoStack = new Stack<TextEdit>();
        private bool applyingEdit;
        private LineIndicatorCollection lineIndicators;

        /// <summary>
        /// One replacement: the text removed at an offset and the text put there.
        /// </summary>
        private class TextEdit
        {
            public int Offset;
            public string OldText;
            public string NewText;
        }
        #endregion

        /// <summary>
        /// Raised on every change of Text.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>
        /// Gets or sets whether edits are refused.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets whether the text was edited; each edit, undo and redo sets it.
        /// </summary>
        public bool Modified { get; set; }

        /// <summary>
        /// Gets where the Undo or Redo being applied leaves the caret: at the end of the text it puts
        /// back; -1 during any other change.
        /// </summary>
        internal int UndoCaretOffset { get; private set; } = -1;

        public bool CanUndo
        {
            get { return !ReadOnly && undoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return !ReadOnly && redoStack.Count > 0; }
        }

        /// <summary>
        /// Gets the marks on lines (breakpoints, the current statement, bookmarks).
        /// </summary>
        public LineIndicatorCollection LineIndicators
        {
            get { return lineIndicators ?? (lineIndicators = new LineIndicatorCollection()); }
        }

        #region Editing
        /// <summary>
        /// Replaces length characters at offset by text ("\r\n" is stored as "\n") as one undoable
        /// edit. False, and no change, when the document is read-only or the range is outside the text.
        /// </summary>
        public bool ReplaceText(int offset, int length, string text)
        {
            if (ReadOnly || offset < 0 || length < 0 || offset + length > Text.Length)
                return false;
            TextEdit edit = new TextEdit { Offset = offset, OldText = Text.Substring(offset, length), NewText = (text ?? "").Replace("\r\n", "\n") };
            redoStack.Clear();
            undoStack.Push(edit);
            Apply(edit.Offset, edit.OldText, edit.NewText);
            return true;
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            TextEdit edit = undoStack.Pop();
            redoStack.Push(edit);
            Apply(edit.Offset, edit.NewText, edit.OldText, true);
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            TextEdit edit = redoStack.Pop();
            undoStack.Push(edit);
            Apply(edit.Offset, edit.OldText, edit.NewText, true);
        }

        /// <summary>
        /// Puts inserted in place of removed at offset, and moves the line indicators below the
        /// edited line (from the line itself for an insert at its start) by the number of lines
        /// gained or lost. An undo or redo sets UndoCaretOffset meanwhile.
        /// </summary>
        private void Apply(int offset, string removed, string inserted, bool undoing = false)
        {
            int line = GetLineIndex(offset);
            int lines = inserted.Count(c => c == '\n') - removed.Count(c => c == '\n');
            if (removed.Length == 0 && (offset == 0 || Text[offset - 1] == '\n'))
                line--;
            if (lines != 0)
                LineIndicators.Shift(line, lines);
            Modified = true;
            applyingEdit = true;
            UndoCaretOffset = undoing ? offset + inserted.Length : -1;
            try
            {
                Text = Text.Substring(0, offset) + inserted + Text.Substring(offset + removed.Length);
            }
            finally
            {
                applyingEdit = false;
                UndoCaretOffset = -1;
            }
        }

        partial void OnTextChanged()
        {
            if (!applyingEdit)
            {
                undoStack.Clear();
                redoStack.Clear();
            }
            TextChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Lines
        /// <summary>
        /// Gets the number of lines; an empty text has one.
        /// </summary>
        public int LineCount
        {
            get { return Text.Count(c => c == '\n') + 1; }
        }

        /// <summary>
        /// Gets the 0-based line of an offset.
        /// </summary>
        public int GetLineIndex(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, Text.Length));
            int line = 0;
            for (int i = 0; i < offset; i++)
                if (Text[i] == '\n')
                    line++;
            return line;
        }

        /// <summary>
        /// Gets the offset where a 0-based line starts; past the last line, the end of the text.
        /// </summary>
        public int GetLineStartOffset(int lineIndex)
        {
            int offset = 0;
            for (int line = 0; line < lineIndex; line++)
            {
                int end = Text.IndexOf('\n', offset);
                if (end < 0)
                    return Text.Length;
                offset = end + 1;
            }
            return offset;
        }

        /// <summary>
        /// Gets the text of a 0-based line, without its line break.
        /// </summary>
        public string GetLineText(int lineIndex)
        {
            int start = GetLineStartOffset(lineIndex);
            int end = Text.IndexOf('\n', start);
            return Text.Substring(start, (end < 0 ? Text.Length : end) - start);
        }
        #endregion
    }

    /// <summary>
    /// Marks on 0-based lines, each under a key such as "Breakpoint", "CurrentStatement" or "Bookmark".
    /// </summary>
    public class LineIndicatorCollection
    {
        private readonly Dictionary<string, SortedSet<int>> lines = new Dictionary<string, SortedSet<int>>();

        /// <summary>
        /// Raised when an indicator is added or removed (a move by an edit comes with the text's change).
        /// </summary>
        public event EventHandler Changed;

        public void Add(int lineIndex, string key)
        {
            SortedSet<int> set;
            if (!lines.TryGetValue(key, out set))
                lines[key] = set = new SortedSet<int>();
            if (set.Add(lineIndex))
                OnChanged();
        }

        public bool Remove(int lineIndex, string key)
        {
            SortedSet<int> set;
            if (!lines.TryGetValue(key, out set) || !set.Remove(lineIndex))
                return false;
            OnChanged();
            return true;
        }

        public void Clear(string key)
        {
            if (lines.Remove(key))
                OnChanged();
        }

        /// <summary>
        /// Gets the lines with the key, in order.
        /// </summary>
        public IEnumerable<int> GetLines(string key)
        {
            SortedSet<int> set;
            return lines.TryGetValue(key, out set) ? set.ToList() : new List<int>();
        }

        /// <summary>
        /// Moves the indicators below a line by count lines; those on removed lines go to that line.
        /// </summary>
        internal void Shift(int afterLine, int count)
        {
            foreach (string key in lines.Keys.ToList())
                lines[key] = new SortedSet<int>(lines[key].Select(line => line > afterLine ? Math.Max(afterLine, line + count) : line));
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
