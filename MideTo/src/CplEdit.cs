namespace MideTo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using ActiproSoftware.SyntaxEditor;
    using MideTo.CplAddon;
    using PushService;

    /// <summary>
    /// The CPL code editor. Each function keeps its own document and scroll position; the editor
    /// shows the one being edited. Debugging, the member list, snippets and find and replace are
    /// in CplEdit.Debugging.cs.
    /// </summary>
    [Guid("546C1950-1B2C-471C-B1B1-04B04672C68D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(AxCplEditEvents))]
    public partial class CplEdit : UserControl, AxCplEdit
    {
        #region clsVariabls
        SyntaxEditor _editor;

        /// <summary>
        /// The functions by name.
        /// </summary>
        Dictionary<string, Function> _functions;

        /// <summary>
        /// The function being edited; null while the editor shows a free document.
        /// </summary>
        Function _currentFunction;

        /// <summary>
        /// The global variables for the member list.
        /// </summary>
        List<string> _globalVars;

        string _codeSnippetFolder;
        string _culture;
        bool _readOnly;
        bool _multilineMode = true;
        readonly PushClient _pushClient = new PushClient();
        #endregion

        #region Construct
        public CplEdit()
        {
            _functions = new Dictionary<string, Function>();
            _globalVars = new List<string>();
            _editor = new SyntaxEditor();
            _editor.Dock = DockStyle.Fill;
            _editor.Document = NewDocument("");
            _editor.KeyDown += Editor_KeyDown;
            _editor.KeyPress += Editor_KeyPress;
            _editor.Click += CSActiveXCtrl_Click;
            _editor.LostFocus += Editor_LostFocus;
            Controls.Add(_editor);
            Size = new Size(400, 300);
            InitializeDebugging();
        }

        /// <summary>
        /// A document on the CPL language, with the editor's read-only flag, that raises
        /// DocumentModified on each change. Line breaks are kept as "\n".
        /// </summary>
        Document NewDocument(string source)
        {
            Document document = new Document();
            document.Text = Lines(source);
            document.Language = Data.Language;
            document.ReadOnly = _readOnly;
            document.TextChanged += Document_TextChanged;
            return document;
        }

        static string Lines(string text)
        {
            return (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
        }
        #endregion

        #region DllRegistrationFunctions

        [ComRegisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
            try { ActiveXCtrlHelper.RegasmRegisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }

        [ComUnregisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Unregister(Type t)
        {
            try { ActiveXCtrlHelper.RegasmUnregisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }
        #endregion

        #region Events
        #region ClickEventHandler
        [ComVisible(false)]
        public delegate void ClickEventHandler();
        /// <summary>
        /// WinForms Event handling => ActiveX Event firing
        /// </summary>
        public new event ClickEventHandler Click;
        private void CSActiveXCtrl_Click(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click();
            }
        }
        #endregion

        #region GetValueEventHandler
        [ComVisible(false)]
        public delegate void GetValueEventHandler(string name, ref string value);
        public event GetValueEventHandler GetValue;
        #endregion

        #region IdentifierUnderMouseChangingEventHandler
        [ComVisible(false)]
        public delegate void IdentifierUnderMouseChangingEventHandler(string identifier);
        public event IdentifierUnderMouseChangingEventHandler IdentifierUnderMouseChanging;
        #endregion

        #region FocusLostEventHandler
        [ComVisible(false)]
        public delegate void FocusLostEventHandler();
        public event FocusLostEventHandler FocusLost;
        private void Editor_LostFocus(object sender, EventArgs e)
        {
            if (FocusLost != null)
            {
                FocusLost();
            }
        }
        #endregion

        #region DocumentModifiedEventHandler
        [ComVisible(false)]
        public delegate void DocumentModifiedEventHandler();
        /// <summary>
        /// Raised on each change of a document's text.
        /// </summary>
        public event DocumentModifiedEventHandler DocumentModified;
        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (DocumentModified != null)
            {
                DocumentModified();
            }
        }
        #endregion

        #region RenameVariableEventHandler
        [ComVisible(false)]
        public delegate void RenameVariableEventHandler(string name, ref string value);
        public event RenameVariableEventHandler RenameVariable;
        #endregion

        #region SearchEventHandler
        [ComVisible(false)]
        public delegate void SearchEventHandler(string name);
        public event SearchEventHandler Search;
        #endregion

        #region IsVarNameEventHandler
        [ComVisible(false)]
        public delegate void IsVarNameEventHandler(string name, ref bool result);
        public event IsVarNameEventHandler IsVarName;
        #endregion

        #region GotoImplementationEventHandler
        [ComVisible(false)]
        public delegate void GotoImplementationEventHandler(string name);
        public event GotoImplementationEventHandler GotoImplementation;
        #endregion

        #region RenameVariableExEventHandler
        [ComVisible(false)]
        public delegate void RenameVariableExEventHandler(int LineNr, int Position, string name, ref string newName, ref string newSource);
        public event RenameVariableExEventHandler RenameVariableEx;
        #endregion

        /// <summary>
        /// F12 raises GotoImplementation and Shift+F12 Search with the word at the caret.
        /// </summary>
        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.F12)
                return;
            e.Handled = true;
            string word = CurrentWordText;
            if (word.Length == 0)
                return;
            if (e.Shift)
                Search?.Invoke(word);
            else
                GotoImplementation?.Invoke(word);
        }

        /// <summary>
        /// Without MultilineMode, Enter inserts no line break.
        /// </summary>
        private void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!_multilineMode && (e.KeyChar == '\r' || e.KeyChar == '\n'))
                e.Handled = true;
        }
        #endregion

        #region Properties
        bool AxCplEdit.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        bool AxCplEdit.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        public new int ForeColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.ForeColor); }
            set { base.ForeColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        public new int BackColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.BackColor); }
            set { base.BackColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        public string WindowText { get; set; }

        public string WindowCaption { get; set; }

        public short WindowBorderStyle { get; set; }

        /// <summary>
        /// Gets or sets the culture of the texts from Properties.Resources (find and replace); a
        /// name that is no culture leaves them as they are.
        /// </summary>
        public string Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
                try
                {
                    Properties.Resources.Culture = CultureInfo.GetCultureInfo(value ?? "");
                }
                catch (CultureNotFoundException)
                {
                }
            }
        }

        /// <summary>
        /// Gets whether the shown document or a function was edited; setting it sets every document's flag.
        /// </summary>
        public bool Modified
        {
            get { return _editor.Document.Modified || _functions.Values.Any(function => function.Document.Modified); }
            set
            {
                _editor.Document.Modified = value;
                foreach (Function function in _functions.Values)
                    function.Document.Modified = value;
            }
        }

        /// <summary>
        /// Gets or sets whether every document refuses edits.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                _editor.Document.ReadOnly = value;
                foreach (Function function in _functions.Values)
                    function.Document.ReadOnly = value;
            }
        }

        public bool CanRedo
        {
            get { return _editor.Document.CanRedo; }
        }

        public bool CanUndo
        {
            get { return _editor.Document.CanUndo; }
        }

        public string SelectedText
        {
            get { return _editor.SelectedView.SelectedText; }
            set { _editor.SelectedView.SelectedText = value; }
        }

        /// <summary>
        /// Gets the word (letters, digits and '_') at the caret; "" when there is none.
        /// </summary>
        public string CurrentWordText
        {
            get
            {
                int start, end;
                WordAt(_editor.SelectedView.CaretOffset, out start, out end);
                return _editor.Document.Text.Substring(start, end - start);
            }
        }

        public string CodeSnippetFolder
        {
            get { return _codeSnippetFolder; }
            set { _codeSnippetFolder = value; }
        }

        /// <summary>
        /// Gets or sets whether Enter inserts a line break.
        /// </summary>
        public bool MultilineMode
        {
            get { return _multilineMode; }
            set { _multilineMode = value; }
        }

        public string FontName
        {
            get { return Font.Name; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    Font = new Font(value, Font.Size, Font.Style);
            }
        }

        public float FontSize
        {
            get { return Font.Size; }
            set
            {
                if (value > 0)
                    Font = new Font(Font.FontFamily, value, Font.Style);
            }
        }
        #endregion

        #region Symbols
        /// <summary>
        /// Keeps a global variable for the member list; false for a name it has.
        /// </summary>
        public bool AddGlobalVar(string name)
        {
            if (string.IsNullOrEmpty(name) || _globalVars.Contains(name))
                return false;
            _globalVars.Add(name);
            return true;
        }

        public bool AddConstant(string name)
        {
            return !string.IsNullOrEmpty(name) && ColourAgain(Data.AddConstant(name));
        }

        public bool AddConstantGroup(string prefix)
        {
            return !string.IsNullOrEmpty(prefix) && ColourAgain(Data.AddConstantGroup(prefix));
        }

        public bool AddSystemFunc(string name, string paras, string description)
        {
            return !string.IsNullOrEmpty(name) && ColourAgain(Data.AddSystemFunc(name, paras, description));
        }

        public bool AddSystemFuncGroup(string prefix)
        {
            return !string.IsNullOrEmpty(prefix) && ColourAgain(Data.AddSystemFuncGroup(prefix));
        }

        public bool ClearSystemFunc()
        {
            return ColourAgain(Data.ClearSystemFunc());
        }

        public bool ClearSystemFuncGroup()
        {
            return ColourAgain(Data.ClearSystemFuncGroup());
        }

        /// <summary>
        /// Lexes every document again (setting the language drops its tokens), so the registered
        /// names get their colours, and draws the shown one; gives back result.
        /// </summary>
        bool ColourAgain(bool result)
        {
            _editor.Document.Language = Data.Language;
            foreach (Function function in _functions.Values)
                function.Document.Language = Data.Language;
            _editor.Refresh();
            return result;
        }

        public override void Refresh()
        {
            _editor.Refresh();
            base.Refresh();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Adds a function with its own document; false when the name exists.
        /// </summary>
        public bool AddFunc(string name, string paras, string sourceCode)
        {
            if (string.IsNullOrEmpty(name) || _functions.ContainsKey(name))
                return false;
            _functions.Add(name, new Function { Name = name, Parameters = paras, Document = NewDocument(sourceCode) });
            return true;
        }

        /// <summary>
        /// Keeps the scroll position of the function being edited, then shows the named function
        /// at its own scroll position; false for an unknown name.
        /// </summary>
        public bool EditFunc(string name)
        {
            Function function;
            if (name == null || !_functions.TryGetValue(name, out function))
                return false;
            EditorView view = _editor.SelectedView;
            if (_currentFunction != null)
            {
                _currentFunction.FirstVisibleDisplayLineIndex = view.FirstVisibleDisplayLineIndex;
                _currentFunction.FirstVisibleX = view.FirstVisibleX;
            }
            _currentFunction = function;
            _editor.Document = function.Document;
            view.FirstVisibleDisplayLineIndex = function.FirstVisibleDisplayLineIndex;
            view.FirstVisibleX = function.FirstVisibleX;
            return true;
        }

        /// <summary>
        /// Gets a function's source; "" for an unknown name.
        /// </summary>
        public string GetFunc(string name)
        {
            Function function;
            return name != null && _functions.TryGetValue(name, out function) ? function.Document.Text : "";
        }

        /// <summary>
        /// Renames a function and sets its parameters; false for an unknown name or a new name in use.
        /// </summary>
        public bool RenameFunc(string oldName, string newName, string newParas)
        {
            Function function;
            if (oldName == null || string.IsNullOrEmpty(newName) || !_functions.TryGetValue(oldName, out function)
                || (newName != oldName && _functions.ContainsKey(newName)))
                return false;
            _functions.Remove(oldName);
            function.Name = newName;
            function.Parameters = newParas;
            _functions.Add(newName, function);
            return true;
        }

        /// <summary>
        /// Removes a function; when it was being edited, the editor shows an empty document.
        /// </summary>
        public bool RemoveFunc(string name)
        {
            Function function;
            if (name == null || !_functions.TryGetValue(name, out function))
                return false;
            _functions.Remove(name);
            if (function == _currentLineFunction)
                ClearCurrentLine();
            if (function == _currentFunction)
            {
                _currentFunction = null;
                _editor.Document = NewDocument("");
            }
            return true;
        }

        /// <summary>
        /// Gets the name of the function being edited; "" when none is.
        /// </summary>
        public string CurrentFunc()
        {
            return _currentFunction != null ? _currentFunction.Name : "";
        }

        /// <summary>
        /// Replaces the shown document's text as one undoable edit; false when it is read-only.
        /// </summary>
        public bool EditSource(string sourceCode)
        {
            return _editor.Document.ReplaceText(0, _editor.Document.Text.Length, Lines(sourceCode));
        }

        public string GetSource()
        {
            return _editor.Document.Text;
        }

        /// <summary>
        /// Gets a function's source as HTML: each run of tokens in one colour is a span in the
        /// colour the language gives their class, with the text HTML-encoded; "" for an unknown name.
        /// </summary>
        public string GetFuncAsHtml(string name)
        {
            Function function;
            if (name == null || !_functions.TryGetValue(name, out function))
                return "";
            Document document = function.Document;
            StringBuilder html = new StringBuilder("<pre>");
            Color? current = null;
            foreach (IToken token in document.Tokens)
            {
                if (token.EndOffset <= token.StartOffset)
                    continue;
                Color color = document.Language.GetTokenColor(token.ID);
                if (current == null || current.Value.ToArgb() != color.ToArgb())
                {
                    if (current != null)
                        html.Append("</span>");
                    html.AppendFormat("<span style=\"color:#{0:X2}{1:X2}{2:X2}\">", color.R, color.G, color.B);
                    current = color;
                }
                html.Append(WebUtility.HtmlEncode(document.Text.Substring(token.StartOffset, token.EndOffset - token.StartOffset)));
            }
            if (current != null)
                html.Append("</span>");
            return html.Append("</pre>").ToString();
        }
        #endregion

        #region Editing
        public void Undo()
        {
            _editor.Document.Undo();
        }

        public void Redo()
        {
            _editor.Document.Redo();
        }

        public void PasteFromClipboard()
        {
            _editor.SelectedView.PasteFromClipboard();
        }

        public void CopyToClipboard()
        {
            _editor.SelectedView.CopyToClipboard();
        }

        public void CutToClipboard()
        {
            _editor.SelectedView.CutToClipboard();
        }

        public void Delete()
        {
            _editor.SelectedView.Delete();
        }

        public void SelectAll()
        {
            _editor.SelectedView.SelectAll();
        }

        /// <summary>
        /// Puts "//" in front of every selected line, or, when each already starts with one (after
        /// its indent), takes the first "//" away; one edit, and the lines stay selected.
        /// </summary>
        public void ToggleComment()
        {
            Document document = _editor.Document;
            EditorView view = _editor.SelectedView;
            int first = document.GetLineIndex(view.SelectionStartOffset);
            int last = document.GetLineIndex(view.SelectionEndOffset);
            if (last > first && view.SelectionEndOffset == document.GetLineStartOffset(last))
                last--;
            List<string> lines = new List<string>();
            for (int line = first; line <= last; line++)
                lines.Add(document.GetLineText(line));
            bool commented = lines.All(line => line.TrimStart().StartsWith("//"));
            for (int i = 0; i < lines.Count; i++)
                lines[i] = commented ? lines[i].Remove(lines[i].IndexOf("//"), 2) : "//" + lines[i];
            int start = document.GetLineStartOffset(first);
            int end = document.GetLineStartOffset(last) + document.GetLineText(last).Length;
            string block = string.Join("\n", lines);
            if (document.ReplaceText(start, end - start, block))
                view.SelectRange(start, block.Length);
        }

        /// <summary>
        /// Puts the caret at the start of a line (from 1, kept inside the document).
        /// </summary>
        public void GoToLine(int line)
        {
            _editor.SelectedView.SelectRange(_editor.Document.GetLineStartOffset(LineIndex(line)), 0);
        }

        /// <summary>
        /// Selects the text of a line (from 1, kept inside the document).
        /// </summary>
        public void SelectLine(int line)
        {
            int index = LineIndex(line);
            _editor.SelectedView.SelectRange(_editor.Document.GetLineStartOffset(index), _editor.Document.GetLineText(index).Length);
        }

        int LineIndex(int line)
        {
            return Math.Max(0, Math.Min(line, _editor.Document.LineCount) - 1);
        }

        /// <summary>
        /// Renames the selected text, or the word at the caret: asks RenameVariable for the new
        /// name, then RenameVariableEx (line and column from 1) for it and for a whole new source.
        /// A new source replaces the text; otherwise each Identifier token with the name gets the
        /// new one. One edit either way.
        /// </summary>
        public void RenameSelectedText()
        {
            Document document = _editor.Document;
            EditorView view = _editor.SelectedView;
            int start = view.SelectionStartOffset, end = view.SelectionEndOffset;
            if (start == end)
                WordAt(view.CaretOffset, out start, out end);
            string name = document.Text.Substring(start, end - start);
            if (name.Length == 0 || RenameVariable == null)
                return;
            string newName = name;
            RenameVariable(name, ref newName);
            if (string.IsNullOrEmpty(newName) || newName == name)
                return;
            string newSource = "";
            int line = document.GetLineIndex(start);
            RenameVariableEx?.Invoke(line + 1, start - document.GetLineStartOffset(line) + 1, name, ref newName, ref newSource);
            if (!string.IsNullOrEmpty(newSource))
            {
                EditSource(newSource);
                return;
            }
            if (string.IsNullOrEmpty(newName))
                return;
            StringBuilder text = new StringBuilder();
            int copied = 0;
            foreach (IToken token in document.Tokens)
            {
                if (token.ID != CplTokenId.Identifier || document.Text.Substring(token.StartOffset, token.EndOffset - token.StartOffset) != name)
                    continue;
                text.Append(document.Text, copied, token.StartOffset - copied).Append(newName);
                copied = token.EndOffset;
            }
            text.Append(document.Text, copied, document.Text.Length - copied);
            EditSource(text.ToString());
        }

        /// <summary>
        /// Gets the word (letters, digits and '_') that an offset is in or just after.
        /// </summary>
        void WordAt(int offset, out int start, out int end)
        {
            string text = _editor.Document.Text;
            start = end = Math.Max(0, Math.Min(offset, text.Length));
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
                start--;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                end++;
        }
        #endregion

        #region Push notifications
        public void SendPushNotification(string guid, string tagName, string message)
        {
            _pushClient.SendPushNotification(guid, tagName, message);
        }

        /// <summary>
        /// Returns the push client's status; guid gets the new GUID ("" when refused).
        /// </summary>
        public int CreateGuid(string licence, string tagName, out string guid)
        {
            return (int)_pushClient.CreateGuid(licence, tagName, out guid);
        }

        public int CreateAccessKey(string guid, out string accessKey)
        {
            return (int)_pushClient.CreateAccessKey(guid, out accessKey);
        }

        public int DeleteGuid(string guid)
        {
            return (int)_pushClient.DeleteGuid(guid);
        }
        #endregion
    }
}
