/*
 * Builds a fixed-size tool window of find and replace controls over a SyntaxEditor and forwards
 * each button press to one FindReplace object made for that editor. The controls are placed by
 * hand through Add, and none of the command handlers reads the options itself. Instead, Run copies
 * the current text boxes, check boxes and search type into the FindReplace object, calls the
 * chosen command and turns its FindReplaceResult into the status line. Two menus of pattern
 * snippets can hang off the find box, and the search type controls decide which one is shown.
 */
namespace MideTo
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ActiproSoftware.SyntaxEditor;
    using MideTo.Properties;

    /// <summary>
    /// The find and replace window over a SyntaxEditor. The editor stand-in's FindReplace does the
    /// searching with the options set here; the messages go to the status line at the bottom.
    /// </summary>
    public class FindReplaceForm : Form
    {
        #region Controls
        internal TextBox _findTextBox;
        internal TextBox _replaceTextBox;
        internal CheckBox _matchCaseCheckBox;
        internal CheckBox _matchWholeWordCheckBox;
        internal CheckBox _searchUpCheckBox;
        internal CheckBox _searchInSelectionCheckBox;
        internal CheckBox _searchTypeCheckBox;
        internal ComboBox _searchTypeComboBox;
        internal CheckBox _markWithCheckBox;
        internal Button _findButton;
        internal Button _replaceButton;
        internal Button _replaceAllButton;
        internal Button _markAllButton;
        internal Button _closeButton;
        internal Label _statusLabel;
        ContextMenuStrip _regularExpressionMenu;
        ContextMenuStrip _wildcardMenu;
        #endregion

        /// <summary>
        /// Made once per form for the editor passed in, and Run rewrites its options before every
        /// command, so each click uses whatever the controls show at that moment.
        /// </summary>
        readonly FindReplace _findReplace;

        #region Construct / Destructor
        /// <summary>
        /// Creates the form over an editor; every text comes from the resources.
        /// </summary>
        public FindReplaceForm(SyntaxEditor editor)
        {
            _findReplace = new FindReplace(editor);

            Text = Resources.FindReplaceForm_Text;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 252);

            Add(new Label(), 12, 15, 95, Resources.FindReplaceForm_FindWhatLabel_Text);
            _findTextBox = Add(new TextBox(), 110, 12, 195, "");
            Add(new Label(), 12, 43, 95, Resources.FindReplaceForm_ReplaceWithLabel_Text);
            _replaceTextBox = Add(new TextBox(), 110, 40, 195, "");
            _matchCaseCheckBox = Add(new CheckBox(), 12, 70, 290, Resources.FindReplaceForm_MatchCaseCheckBox_Text);
            _matchWholeWordCheckBox = Add(new CheckBox(), 12, 94, 290, Resources.FindReplaceForm_MatchWholeWordCheckBox_Text);
            _searchUpCheckBox = Add(new CheckBox(), 12, 118, 290, Resources.FindReplaceForm_SearchUpCheckBox_Text);
            _searchInSelectionCheckBox = Add(new CheckBox(), 12, 142, 290, Resources.FindReplaceForm_SearchInSelectionCheckBox_Text);
            _searchTypeCheckBox = Add(new CheckBox(), 12, 166, 110, Resources.FindReplaceForm_SearchTypeCheckBox_Text);
            // Disabled until the search type box is checked, and OnSearchTypeChanged keeps the two
            // in step.
            _searchTypeComboBox = Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false }, 125, 166, 180, "");
            // Order matters: index 0 is read as regular expressions and index 1 as wildcards, both
            // in OnSearchTypeChanged and in Run.
            _searchTypeComboBox.Items.AddRange(new object[] { Resources.FindReplaceForm_SearchTypeDropDownList_Item_RegularExpressions, Resources.FindReplaceForm_SearchTypeDropDownList_Item_Wildcards });
            // Set before the SelectedIndexChanged handler is attached below, so no
            // OnSearchTypeChanged call runs while the menus do not yet exist.
            _searchTypeComboBox.SelectedIndex = 0;
            _markWithCheckBox = Add(new CheckBox(), 12, 192, 290, Resources.FindReplaceForm_MarkWithCheckBox_Text);
            _statusLabel = Add(new Label(), 12, 222, 396, "");

            _findButton = Add(new Button(), 318, 10, 90, AccessKey(Resources.FindReplaceForm_FindButton_Text));
            _replaceButton = Add(new Button(), 318, 38, 90, Resources.FindReplaceForm_ReplaceButton_Text);
            _replaceAllButton = Add(new Button(), 318, 66, 90, Resources.FindReplaceForm_ReplaceAllButton_Text);
            // Starts disabled to match the unchecked mark box, and the handler below enables it
            // only while that box is checked.
            _markAllButton = Add(new Button { Enabled = false }, 318, 94, 90, AccessKey(Resources.FindReplaceForm_MarkAllButton_Text));
            _closeButton = Add(new Button(), 318, 188, 90, Resources.General_CloseButton_Text);
            // Enter presses Find and Escape presses Close.
            AcceptButton = _findButton;
            CancelButton = _closeButton;

            // Each pair is the display text followed by the snippet to insert, and the argument
            // count must stay even because InsertMenu reads the items two at a time.
            _regularExpressionMenu = InsertMenu(
                Resources.FindReplaceForm_RegularExpression_SingleCharacter, ".",
                Resources.FindReplaceForm_RegularExpression_ZeroOrMore, "*",
                Resources.FindReplaceForm_RegularExpression_OneOrMore, "+",
                Resources.FindReplaceForm_RegularExpression_BeginningOfLine, "^",
                Resources.FindReplaceForm_RegularExpression_EndOfLine, "$",
                Resources.FindReplaceForm_RegularExpression_WordBoundary, @"\b",
                Resources.FindReplaceForm_RegularExpression_Whitespace, @"\s",
                Resources.FindReplaceForm_RegularExpression_LineBreak, @"\n",
                Resources.FindReplaceForm_RegularExpression_OneCharacterInSet, "[]",
                Resources.FindReplaceForm_RegularExpression_OneCharacterNotInSet, "[^]",
                Resources.FindReplaceForm_RegularExpression_Or, "|",
                Resources.FindReplaceForm_RegularExpression_CharacterEscape, @"\",
                Resources.FindReplaceForm_RegularExpression_Group, "()");
            _wildcardMenu = InsertMenu(
                Resources.FindReplaceForm_Wildcard_AnySingleCharacter, "?",
                Resources.FindReplaceForm_Wildcard_ZeroOrMore, "*",
                Resources.FindReplaceForm_Wildcard_AnySingleDigit, "#",
                Resources.FindReplaceForm_Wildcard_OneCharacterInSet, "[]",
                Resources.FindReplaceForm_Wildcard_OneCharacterNotInSet, "[!]");

            // Both controls share one handler, so switching the list while the box is checked
            // swaps the find box menu at once.
            _searchTypeCheckBox.CheckedChanged += OnSearchTypeChanged;
            _searchTypeComboBox.SelectedIndexChanged += OnSearchTypeChanged;
            _markWithCheckBox.CheckedChanged += (s, e) => _markAllButton.Enabled = _markWithCheckBox.Checked;
            _findButton.Click += (s, e) => Run(_findReplace.FindNext);
            _replaceButton.Click += (s, e) => Run(_findReplace.Replace);
            // Only Replace All passes a count message, and this changes how Run reports a zero
            // count.
            _replaceAllButton.Click += (s, e) => Run(_findReplace.ReplaceAll, Resources.FindReplaceForm_OccurrencesReplaced_Message);
            _markAllButton.Click += (s, e) => Run(_findReplace.MarkAll);
            _closeButton.Click += (s, e) => Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The menus are never added to Controls, so they are disposed here explicitly.
                _regularExpressionMenu.Dispose();
                _wildcardMenu.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Places the control at (x, y) with the given width, leaves its height at the default,
        /// adds it to the form and returns it as its own type, so the constructor can create, place
        /// and store a field in one statement.
        /// </summary>
        T Add<T>(T control, int x, int y, int width, string text) where T : Control
        {
            control.Location = new Point(x, y);
            control.Width = width;
            control.Text = text;
            Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Some button texts mark their access key with '_'; Windows Forms marks it with '&amp;'.
        /// </summary>
        static string AccessKey(string text)
        {
            // Every underscore is replaced, so "_Find" becomes "&Find".
            return text.Replace('_', '&');
        }

        /// <summary>
        /// A menu of (text, pattern) pairs; each item inserts its pattern at the find box's caret.
        /// </summary>
        ContextMenuStrip InsertMenu(params string[] items)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            for (int i = 0; i < items.Length; i += 2)
            {
                // Copied into a variable declared inside the loop so that each lambda captures its
                // own pattern; a lambda reading items[i + 1] would share the single loop variable
                // i and see only its final value.
                string pattern = items[i + 1];
                // Assigning SelectedText replaces the find box's current selection, or inserts at
                // the caret when nothing is selected.
                menu.Items.Add(items[i], null, (s, e) => _findTextBox.SelectedText = pattern);
            }
            return menu;
        }

        /// <summary>
        /// The search type list is usable while its check box is checked; the find box then offers
        /// the insert menu of that type.
        /// </summary>
        void OnSearchTypeChanged(object sender, EventArgs e)
        {
            _searchTypeComboBox.Enabled = _searchTypeCheckBox.Checked;
            _findTextBox.ContextMenuStrip = !_searchTypeCheckBox.Checked ? null
                : _searchTypeComboBox.SelectedIndex == 0 ? _regularExpressionMenu : _wildcardMenu;
        }
        #endregion

        /// <summary>
        /// Hands the form's options to the search, runs the command and shows its outcome in the
        /// status line: Error for an invalid expression, NotFound for no match, PastSearchStartOffset
        /// when the search came round again, else the command's count message if it has one.
        /// </summary>
        void Run(Func<FindReplaceResult> command, string countMessage = null)
        {
            // All options are read from the controls when a button is clicked, so no handler has
            // to keep them in step while the user edits.
            _findReplace.FindText = _findTextBox.Text;
            _findReplace.ReplaceText = _replaceTextBox.Text;
            _findReplace.MatchCase = _matchCaseCheckBox.Checked;
            _findReplace.MatchWholeWord = _matchWholeWordCheckBox.Checked;
            _findReplace.SearchUp = _searchUpCheckBox.Checked;
            _findReplace.SearchInSelection = _searchInSelectionCheckBox.Checked;
            _findReplace.SearchType = !_searchTypeCheckBox.Checked ? FindReplaceSearchType.Normal
                : _searchTypeComboBox.SelectedIndex == 0 ? FindReplaceSearchType.RegularExpression : FindReplaceSearchType.Wildcard;
            FindReplaceResult result = command();
            // The checks run in order. An error wins first. A zero count reports not found only
            // for commands without a count message, so Replace All with nothing replaced shows its
            // count message with 0 unless the search wrapped. A wrapped search beats the count
            // message. A Find, Replace or Mark All that matched without wrapping clears the line.
            _statusLabel.Text = result.Error != null ? Resources.FindReplaceForm_Error_Message
                : result.Count == 0 && countMessage == null ? string.Format(Resources.FindReplaceForm_NotFound_Message, _findTextBox.Text)
                : result.PastSearchStartOffset ? Resources.FindReplaceForm_PastSearchStartOffset_Message
                : countMessage != null ? string.Format(countMessage, result.Count) : "";
        }
    }
}
