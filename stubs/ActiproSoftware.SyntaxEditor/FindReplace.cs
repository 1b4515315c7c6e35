// Stand-in for the editor library's find and replace: the search options and the search over an editor's document.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// How the find text is read: as plain text, as a regular expression or as a wildcard pattern.
    /// </summary>
    public enum FindReplaceSearchType
    {
        Normal,
        RegularExpression,
        Wildcard
    }

    /// <summary>
    /// The outcome of one find, replace or mark call.
    /// </summary>
    public class FindReplaceResult
    {
        /// <summary>
        /// Gets the number of matches: 0 or 1 for a find, the replaced or marked ones otherwise.
        /// </summary>
        public int Count { get; internal set; }

        /// <summary>
        /// Gets whether the search wrapped around and came back past the offset where it started.
        /// </summary>
        public bool PastSearchStartOffset { get; internal set; }

        /// <summary>
        /// Gets the reason an invalid expression was refused; null for a valid one.
        /// </summary>
        public string Error { get; internal set; }
    }

    /// <summary>
    /// Searches the document of a SyntaxEditor with the options set on it. A search session starts
    /// at the selection of the first FindNext after the options change or the caret moves away
    /// from the last match, and keeps its range and start while the search wraps around.
    /// </summary>
    public class FindReplace
    {
        #region Fields
        readonly SyntaxEditor _editor;
        string _session;
        int _searchStartOffset;
        int _rangeStart;
        int _rangeEnd;
        int _lastPosition;
        int _lastFrom;
        #endregion

        public FindReplace(SyntaxEditor editor)
        {
            _editor = editor;
        }

        #region Options
        public string FindText { get; set; } = "";
        public string ReplaceText { get; set; } = "";
        public bool SearchUp { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        /// <summary>
        /// Limits the search to the selection (taken when a session starts) when it is not empty.
        /// </summary>
        public bool SearchInSelection { get; set; }
        public FindReplaceSearchType SearchType { get; set; }
        #endregion

        #region Operations
        /// <summary>
        /// Selects the next match after the selection (or the one before it when searching up),
        /// wrapping around at the end of the range.
        /// </summary>
        public FindReplaceResult FindNext()
        {
            FindReplaceResult result = new FindReplaceResult();
            Regex regex = CreateRegex(result);
            if (regex == null)
                return result;
            EditorView view = _editor.SelectedView;
            int from = SearchUp ? view.SelectionStartOffset : view.SelectionEndOffset;
            string session = string.Join("\n", FindText, SearchType, MatchCase, MatchWholeWord, SearchUp, SearchInSelection);
            if (session != _session || from != _lastFrom)
            {
                _session = session;
                _lastPosition = -1;
                bool inSelection = SearchInSelection && view.SelectionEndOffset > view.SelectionStartOffset;
                _rangeStart = inSelection ? view.SelectionStartOffset : 0;
                _rangeEnd = inSelection ? view.SelectionEndOffset : int.MaxValue;
                if (inSelection)
                    from = SearchUp ? _rangeEnd : _rangeStart;
                _searchStartOffset = from;
            }
            List<Match> matches = Matches(regex, _rangeStart, _rangeEnd);
            if (matches.Count == 0)
                return result;
            Match match = (SearchUp ? matches.FindLast(m => m.Index < from) : matches.Find(m => m.Index >= from))
                ?? (SearchUp ? matches[matches.Count - 1] : matches[0]);
            // The match's place in the session's round from the start offset; coming to a place
            // not after the last one means the search went round past its start.
            int n = _editor.Document.Text.Length + 1;
            int position = ((SearchUp ? _searchStartOffset - 1 - match.Index : match.Index - _searchStartOffset) % n + n) % n;
            result.PastSearchStartOffset = position <= _lastPosition;
            _lastPosition = position;
            view.SelectRange(match.Index, match.Length);
            _lastFrom = SearchUp ? match.Index : match.Index + match.Length;
            result.Count = 1;
            return result;
        }

        /// <summary>
        /// Replaces the selection when it is a match, then finds the next match.
        /// </summary>
        public FindReplaceResult Replace()
        {
            FindReplaceResult result = new FindReplaceResult();
            Regex regex = CreateRegex(result);
            if (regex == null)
                return result;
            EditorView view = _editor.SelectedView;
            int start = view.SelectionStartOffset;
            int length = view.SelectionEndOffset - start;
            Match match = Matches(regex, start, start + length).Find(m => m.Index == start && m.Length == length);
            if (match != null)
            {
                string replacement = Replacement(match);
                if (_editor.Document.ReplaceText(start, length, replacement))
                {
                    view.SelectRange(start, replacement.Length);
                    if (_rangeEnd < int.MaxValue)
                        _rangeEnd += replacement.Length - length;
                    if (!SearchUp)
                        _lastFrom += replacement.Length - length;
                }
            }
            return FindNext();
        }

        /// <summary>
        /// Replaces every match in the document (or in the selection) as one undoable edit.
        /// </summary>
        public FindReplaceResult ReplaceAll()
        {
            FindReplaceResult result = new FindReplaceResult();
            Regex regex = CreateRegex(result);
            if (regex == null)
                return result;
            int start, end;
            GetRange(out start, out end);
            List<Match> matches = Matches(regex, start, end);
            if (matches.Count == 0)
                return result;
            string text = _editor.Document.Text;
            StringBuilder builder = new StringBuilder();
            int position = start;
            foreach (Match match in matches)
            {
                builder.Append(text, position, match.Index - position).Append(Replacement(match));
                position = match.Index + match.Length;
            }
            builder.Append(text, position, end - position);
            _session = null;
            if (_editor.Document.ReplaceText(start, end - start, builder.ToString()))
                result.Count = matches.Count;
            return result;
        }

        /// <summary>
        /// Marks each line with a match in the document (or in the selection) with a "Bookmark" line indicator.
        /// </summary>
        public FindReplaceResult MarkAll()
        {
            FindReplaceResult result = new FindReplaceResult();
            Regex regex = CreateRegex(result);
            if (regex == null)
                return result;
            int start, end;
            GetRange(out start, out end);
            Document document = _editor.Document;
            foreach (Match match in Matches(regex, start, end))
            {
                document.LineIndicators.Add(document.GetLineIndex(match.Index), "Bookmark");
                result.Count++;
            }
            return result;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds the expression of the options; an invalid one gives null and sets result.Error.
        /// </summary>
        Regex CreateRegex(FindReplaceResult result)
        {
            string pattern = SearchType == FindReplaceSearchType.RegularExpression ? FindText
                : SearchType == FindReplaceSearchType.Wildcard ? WildcardToRegex(FindText) : Regex.Escape(FindText);
            if (MatchWholeWord)
                pattern = @"(?<!\w)(?:" + pattern + @")(?!\w)";
            try
            {
                return new Regex(pattern, RegexOptions.Multiline | RegexOptions.CultureInvariant | (MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
            catch (ArgumentException e)
            {
                result.Error = e.Message;
                return null;
            }
        }

        /// <summary>
        /// Wildcards: * any run of characters in a line, ? any one character, # a digit,
        /// [set] and [!set] one character in or not in the set; everything else is literal.
        /// </summary>
        static string WildcardToRegex(string text)
        {
            StringBuilder builder = new StringBuilder();
            bool inSet = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (inSet && c != ']')
                    builder.Append(c == '\\' || c == '^' || c == '[' ? "\\" + c : c.ToString());
                else if (c == '[' && text.IndexOf(']', i + 1) > i)
                {
                    inSet = true;
                    builder.Append('[');
                    if (i + 1 < text.Length && text[i + 1] == '!')
                    {
                        builder.Append('^');
                        i++;
                    }
                }
                else if (c == ']' && inSet)
                {
                    inSet = false;
                    builder.Append(']');
                }
                else
                    builder.Append(c == '*' ? @"[^\n]*" : c == '?' ? @"[^\n]" : c == '#' ? @"\d" : Regex.Escape(c.ToString()));
            }
            return builder.ToString();
        }

        /// <summary>
        /// The non-empty matches that lie inside start..end, found in the whole text so that
        /// anchors and word boundaries see the text around the range.
        /// </summary>
        List<Match> Matches(Regex regex, int start, int end)
        {
            List<Match> matches = new List<Match>();
            foreach (Match match in regex.Matches(_editor.Document.Text))
                if (match.Length > 0 && match.Index >= start && match.Index + match.Length <= end)
                    matches.Add(match);
            return matches;
        }

        void GetRange(out int start, out int end)
        {
            EditorView view = _editor.SelectedView;
            bool inSelection = SearchInSelection && view.SelectionEndOffset > view.SelectionStartOffset;
            start = inSelection ? view.SelectionStartOffset : 0;
            end = inSelection ? Math.Min(view.SelectionEndOffset, _editor.Document.Text.Length) : _editor.Document.Text.Length;
        }

        string Replacement(Match match)
        {
            return SearchType == FindReplaceSearchType.RegularExpression ? match.Result(ReplaceText) : ReplaceText;
        }
        #endregion
    }
}
