namespace MideTo
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using ActiproSoftware.SyntaxEditor;
    using MideTo.CplAddon;
    using MideTo.CplAddon.Ast;

    /// <summary>
    /// CplEdit's debugging and assistance: breakpoints and the current line as line indicators of
    /// the functions' documents, the value tip for the identifier under the mouse, the member
    /// list, the snippet popup and the find and replace window.
    /// </summary>
    public partial class CplEdit
    {
        #region Debugging fields
        /// <summary>
        /// The function whose document holds the current statement; null while not debugging.
        /// </summary>
        Function _currentLineFunction;
        string _identifierUnderMouse;
        ToolTip _valueToolTip;
        IntelliPromptMemberList _memberList;
        CodeSnippetPopup _snippetPopup;
        FindReplaceForm _findReplaceForm;
        #endregion

        /// <summary>
        /// Called by the constructor once _editor exists.
        /// </summary>
        void InitializeDebugging()
        {
            _valueToolTip = new ToolTip();
            _memberList = new IntelliPromptMemberList(_editor);
            _snippetPopup = new CodeSnippetPopup(_editor);
            _editor.MouseHoverOffsetChanged += OnMouseHoverOffsetChanged;
            Disposed += (s, e) =>
            {
                _valueToolTip.Dispose();
                if (_findReplaceForm != null)
                    _findReplaceForm.Dispose();
            };
        }

        #region Breakpoints and current line
        /// <summary>
        /// Toggles a breakpoint on the caret's line; true when one is now set. The line counts from 1.
        /// </summary>
        public bool ToggleBreakpoint(out int lineToggled)
        {
            Document document = _editor.Document;
            int line = document.GetLineIndex(_editor.SelectedView.CaretOffset);
            lineToggled = line + 1;
            if (document.LineIndicators.Remove(line, "Breakpoint"))
                return false;
            document.LineIndicators.Add(line, "Breakpoint");
            return true;
        }

        public void SetBreakpoint(string name, int line)
        {
            Function function;
            if (name != null && _functions.TryGetValue(name, out function) && IsLine(function.Document, line))
                function.Document.LineIndicators.Add(line - 1, "Breakpoint");
        }

        public void ClearAllBreakpoints()
        {
            _editor.Document.LineIndicators.Clear("Breakpoint");
            foreach (Function function in _functions.Values)
                function.Document.LineIndicators.Clear("Breakpoint");
        }

        /// <summary>
        /// Shows the named function and marks the line (from 1) as the current statement, moving the
        /// caret there; any former current line is cleared first.
        /// </summary>
        public void SetCurrentLine(string name, int line)
        {
            ClearCurrentLine();
            Function function;
            if (name == null || !_functions.TryGetValue(name, out function) || !IsLine(function.Document, line) || !EditFunc(name))
                return;
            function.Document.LineIndicators.Add(line - 1, "CurrentStatement");
            _currentLineFunction = function;
            _editor.SelectedView.SelectRange(function.Document.GetLineStartOffset(line - 1), 0);
        }

        public void ClearCurrentLine()
        {
            if (_currentLineFunction != null)
                _currentLineFunction.Document.LineIndicators.Clear("CurrentStatement");
            _currentLineFunction = null;
        }

        static bool IsLine(Document document, int line)
        {
            return line >= 1 && line <= document.LineCount;
        }
        #endregion

        #region Identifier under the mouse
        /// <summary>
        /// Raises IdentifierUnderMouseChanging when the mouse comes onto another identifier. While
        /// debugging, it then asks IsVarName, and for a variable GetValue, and shows
        /// "identifier = value" in a tooltip.
        /// </summary>
        void OnMouseHoverOffsetChanged(object sender, EventArgs e)
        {
            string identifier = IdentifierAt(_editor.MouseHoverOffset);
            if (identifier == _identifierUnderMouse)
                return;
            _identifierUnderMouse = identifier;
            _valueToolTip.Hide(_editor);
            if (identifier == null)
                return;
            IdentifierUnderMouseChanging?.Invoke(identifier);
            if (_currentLineFunction == null)
                return;
            bool isVariable = _globalVars.Contains(identifier);
            IsVarName?.Invoke(identifier, ref isVariable);
            if (!isVariable)
                return;
            string value = "";
            GetValue?.Invoke(identifier, ref value);
            Point location = _editor.PointToClient(Cursor.Position);
            _valueToolTip.Show(identifier + " = " + value, _editor, location.X + 10, location.Y + 20);
        }

        /// <summary>
        /// The Identifier token's text at an offset; null for any other token or no offset.
        /// </summary>
        string IdentifierAt(int offset)
        {
            if (offset < 0)
                return null;
            foreach (IToken token in _editor.Document.Tokens)
                if (token.StartOffset <= offset && offset < token.EndOffset)
                    return token.ID == CplTokenId.Identifier ? _editor.Document.Text.Substring(token.StartOffset, token.EndOffset - token.StartOffset) : null;
            return null;
        }
        #endregion

        #region Assistance
        /// <summary>
        /// Lists the keywords, system functions with their parameters, constants, global variables
        /// and group prefixes that begin with the word at the caret; false when none does.
        /// </summary>
        public bool ShowIntelliPromptMemberList()
        {
            List<IntelliPromptMemberListItem> items = _memberList.Items;
            items.Clear();
            for (int id = CplTokenId.If; id <= CplTokenId.StringType; id++)
                items.Add(new IntelliPromptMemberListItem(CplTokenId.GetTokenKey(id).ToLowerInvariant(), null));
            foreach (KeyValuePair<string, FunctionDeclaration> function in Data.SysFunctions)
            {
                List<string> parameters = new List<string>();
                foreach (Identifier parameter in function.Value.Parameters)
                    parameters.Add(parameter.Text);
                items.Add(new IntelliPromptMemberListItem(function.Key + "(" + string.Join(", ", parameters) + ")", function.Key));
            }
            foreach (string name in Data.Constants.Keys)
                items.Add(new IntelliPromptMemberListItem(name, null));
            foreach (string name in _globalVars)
                items.Add(new IntelliPromptMemberListItem(name, null));
            foreach (string prefix in Data.SysFunctionGroups.Keys)
                items.Add(new IntelliPromptMemberListItem(prefix, null));
            foreach (string prefix in Data.ConstantGroups.Keys)
                items.Add(new IntelliPromptMemberListItem(prefix, null));
            return _memberList.Show();
        }

        /// <summary>
        /// Offers the snippets of CodeSnippetFolder; false when the folder is unset or missing, or
        /// holds no snippet.
        /// </summary>
        public bool ShowInsertSnippetPopup()
        {
            return _snippetPopup.Show(CodeSnippet.LoadFolder(_codeSnippetFolder));
        }

        /// <summary>
        /// Opens the find and replace window over the editor, or brings it forward.
        /// </summary>
        public void FindReplace()
        {
            if (_findReplaceForm == null || _findReplaceForm.IsDisposed)
                _findReplaceForm = new FindReplaceForm(_editor);
            _findReplaceForm.Show();
            _findReplaceForm.Activate();
        }
        #endregion
    }
}
