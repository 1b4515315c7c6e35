/*
 * Drives CplEdit through its debugging and assist features as a user would: breakpoint and
 * current-line markers, the identifier-under-mouse events, the member list, code snippets and the
 * find/replace form. Each test builds a shown host form editing function "f". It then reaches the
 * SyntaxEditor and its text box through the control trees and either sends raw window messages or
 * clicks the form's buttons, so the editor's own handlers run. Assertions read back the source,
 * the selection, the popup's items and each function document's line indicators. The indicators
 * use zero-based line indexes, while the CplEdit calls take one-based lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using MideTo;
using MideTo.Properties;
using Xunit;

namespace Tests
{
    public class CplEditAssistTests
    {
        /// <summary>
        /// A shown host form with a CplEdit filling it, editing function "f" with the source.
        /// </summary>
        static Form Host(string source, out CplEdit edit)
        {
            Form form = new Form { Size = new Size(400, 300) };
            edit = new CplEdit { Dock = DockStyle.Fill };
            form.Controls.Add(edit);
            // The form is shown before anything is edited, so the mouse positions and popups used
            // by the tests refer to a visible, laid-out editor.
            form.Show();
            edit.AddFunc("f", "", source);
            edit.EditFunc("f");
            return form;
        }

        static SyntaxEditor Editor(CplEdit edit)
        {
            // The SyntaxEditor is CplEdit's first child, and its text box is the editor's first
            // child; every helper below depends on that layout.
            return (SyntaxEditor)edit.Controls[0];
        }

        /// <summary>
        /// The mouse moved onto the character at offset (WM_MOUSEMOVE to the editor's text box).
        /// </summary>
        static void MouseOver(CplEdit edit, int offset)
        {
            RichTextBox box = (RichTextBox)Editor(edit).Controls[0];
            // GetPositionFromCharIndex gives the character's top-left corner; the +2/+3 nudge
            // moves the point inside the glyph.
            Point p = box.GetPositionFromCharIndex(offset);
            // WM_MOUSEMOVE packs y into the high word and x into the low word of lParam: a corner
            // at (10, 20) gives (23 << 16) | 12.
            Message move = Message.Create(box.Handle, 0x200, IntPtr.Zero, (IntPtr)(((p.Y + 3) << 16) | (p.X + 2)));
            // Going through WindowTarget lets the box's window procedure, and anything hooked into
            // it, handle the move without a real mouse.
            box.WindowTarget.OnMessage(ref move);
        }

        /// <summary>
        /// The list of the popup shown at the caret.
        /// </summary>
        static ListBox PopupList()
        {
            // Single throws unless exactly one ListBox is found on the visible open forms, so the
            // test fails when no popup or more than one is shown.
            return Application.OpenForms.Cast<Form>().Where(f => f.Visible).SelectMany(f => f.Controls.OfType<ListBox>()).Single();
        }

        /// <summary>
        /// Enter pressed in the editor's box while a popup is shown.
        /// </summary>
        static void ChooseInPopup(CplEdit edit)
        {
            Control box = Editor(edit).Controls[0];
            // WM_KEYDOWN with the Enter key code in wParam; the shown popup is expected to take it
            // as choosing its selected item.
            Message enter = Message.Create(box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
            box.WindowTarget.OnMessage(ref enter);
        }

        [Fact]
        public void BreakpointsCurrentLineAndTheValueUnderTheMouse()
        {
            using (Form form = Host("x = 1;\ny = x;", out CplEdit edit))
            {
                // g is added but not opened, so its breakpoints are set while f is still in the
                // editor.
                edit.AddFunc("g", "", "z = w;\nz = 3;");
                Document f = Editor(edit).Document;
                edit.GoToLine(2);
                Assert.True(edit.ToggleBreakpoint(out int line));
                Assert.Equal(2, line);
                Assert.Equal(new[] { 1 }, f.LineIndicators.GetLines("Breakpoint"));
                Assert.False(edit.ToggleBreakpoint(out line));
                Assert.Empty(f.LineIndicators.GetLines("Breakpoint"));

                edit.SetBreakpoint("f", 1);
                edit.SetBreakpoint("g", 2);
                edit.SetBreakpoint("g", 9);
                edit.SetBreakpoint("none", 1);
                edit.EditFunc("g");
                Document g = Editor(edit).Document;
                Assert.Equal(new[] { 0 }, f.LineIndicators.GetLines("Breakpoint"));
                Assert.Equal(new[] { 1 }, g.LineIndicators.GetLines("Breakpoint"));
                // Clears both documents, including f, which is no longer the one in the editor.
                edit.ClearAllBreakpoints();
                Assert.Empty(f.LineIndicators.GetLines("Breakpoint").Concat(g.LineIndicators.GetLines("Breakpoint")));

                List<string> log = new List<string>();
                edit.IdentifierUnderMouseChanging += id => log.Add("changing " + id);
                edit.IsVarName += (string name, ref bool result) => { log.Add("isVar " + name); result = name == "z"; };
                edit.GetValue += (string name, ref string value) => { log.Add("value " + name); value = "3"; };
                // With g shown, offset 4 of "z = w;" is w. With no current line set, only the
                // changing event is raised; the variable and value callbacks stay silent.
                MouseOver(edit, 4);
                Assert.Equal(new[] { "changing w" }, log);

                // Setting the current line of another function switches the editor to it; moving
                // it on to g cleared f's CurrentStatement marker.
                edit.SetCurrentLine("f", 2);
                Assert.Equal("f", edit.CurrentFunc());
                Assert.Equal(new[] { 1 }, f.LineIndicators.GetLines("CurrentStatement"));
                edit.SetCurrentLine("g", 1);
                Assert.Equal("g", edit.CurrentFunc());
                Assert.Empty(f.LineIndicators.GetLines("CurrentStatement"));
                Assert.Equal(new[] { 0 }, g.LineIndicators.GetLines("CurrentStatement"));
                log.Clear();
                // Offsets 0, 2 and 4 are z, = and w. z is checked and, as a variable, has its
                // value fetched. The = adds no entry. w is checked but gets no value, because
                // IsVarName answers false for it.
                MouseOver(edit, 0);
                MouseOver(edit, 2);
                MouseOver(edit, 4);
                Assert.Equal(new[] { "changing z", "isVar z", "value z", "changing w", "isVar w" }, log);

                edit.ClearCurrentLine();
                Assert.Empty(g.LineIndicators.GetLines("CurrentStatement"));
                log.Clear();
                // After ClearCurrentLine, hovering z raises only the changing event, so the
                // variable and value callbacks depend on a current line being set.
                MouseOver(edit, 0);
                Assert.Equal(new[] { "changing z" }, log);
            }
        }

        [Fact]
        public void MemberListAndSnippets()
        {
            using (Form form = Host("x = gC", out CplEdit edit))
            {
                edit.AddSystemFunc("SysPrint", "text, count", "");
                edit.AddConstant("ConstMax");
                edit.AddGlobalVar("gCounter");
                edit.AddSystemFuncGroup("SysGroup");
                edit.AddConstantGroup("ConstGroup");
                int lost = 0;
                // Choosing from the popup must not count as the editor losing focus (asserted as 0
                // below).
                edit.FocusLost += () => lost++;
                edit.SelectLine(1);
                // The list preselects gCounter, the entry matching the typed prefix gC, and Enter
                // completes it to "x = gCounter".
                Assert.True(edit.ShowIntelliPromptMemberList());
                Assert.Equal("gCounter", PopupList().SelectedItem.ToString());
                ChooseInPopup(edit);
                Assert.Equal("x = gCounter", edit.GetSource());
                Assert.Equal(0, lost);

                edit.EditSource("x = ");
                edit.SelectLine(1);
                Assert.True(edit.ShowIntelliPromptMemberList());
                string[] items = PopupList().Items.Cast<object>().Select(i => i.ToString()).ToArray();
                // The first set is the one that must be the subset, so this passes when every
                // shown item is among these seven names: a keyword, a type, a system function with
                // its parameters, a constant, a global and both groups.
                Assert.Subset(new HashSet<string>(items), new HashSet<string> { "if", "string", "SysPrint(text, count)", "ConstMax", "gCounter", "SysGroup", "ConstGroup" });
                PopupList().SelectedItem = PopupList().Items.Cast<object>().First(i => i.ToString() == "SysPrint(text, count)");
                ChooseInPopup(edit);
                // The entry shows the parameter list, but only the name SysPrint is inserted.
                Assert.Equal("x = SysPrint", edit.GetSource());
                edit.EditSource("x = qqq");
                edit.SelectLine(1);
                // qqq matches no entry, so no list is shown and the call returns false.
                Assert.False(edit.ShowIntelliPromptMemberList());

                // A fresh folder under the temp path for each run, deleted in finally.
                string folder = Path.Combine(Path.GetTempPath(), "snippets-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                try
                {
                    edit.CodeSnippetFolder = folder;
                    // An empty folder offers no snippet, so no popup is shown.
                    Assert.False(edit.ShowInsertSnippetPopup());
                    // A snippet file titled return whose code is "return 0;".
                    File.WriteAllText(Path.Combine(folder, "loop.snippet"), "<CodeSnippets xmlns=\"http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet\"><CodeSnippet Format=\"1.0.0\">"
                        + "<Header><Title>return</Title></Header><Snippet><Code Language=\"CPL\"><![CDATA[return 0;]]></Code></Snippet></CodeSnippet></CodeSnippets>");
                    edit.EditSource("x = 1;\n");
                    edit.GoToLine(2);
                    Assert.True(edit.ShowInsertSnippetPopup());
                    Assert.Equal("return", PopupList().SelectedItem.ToString());
                    ChooseInPopup(edit);
                    Assert.Equal("x = 1;\nreturn 0;", edit.GetSource());
                    // A folder that does not exist and a null folder both give no popup and a
                    // false result.
                    edit.CodeSnippetFolder = Path.Combine(folder, "missing");
                    Assert.False(edit.ShowInsertSnippetPopup());
                    edit.CodeSnippetFolder = null;
                    Assert.False(edit.ShowInsertSnippetPopup());
                }
                finally
                {
                    // Deletes the folder recursively with its snippet file, and clears the system
                    // functions and groups registered above even when an assertion fails.
                    Directory.Delete(folder, true);
                    edit.ClearSystemFunc();
                    edit.ClearSystemFuncGroup();
                }
            }
        }

        [Fact]
        public void FindReplaceFormDrivenAsAUserWould()
        {
            using (Form host = Host("Foo bar foo\nFOObar foo baz", out CplEdit edit))
            {
                edit.FindReplace();
                // FindReplace returns while its form stays open; Single fails if none or more than
                // one such form is open.
                FindReplaceForm form = Application.OpenForms.OfType<FindReplaceForm>().Single();
                Assert.Equal(Resources.FindReplaceForm_Text, form.Text);

                form._findTextBox.Text = "foo";
                // Search ignores case by default. The first find selects Foo at offset 0, the next
                // one the lower-case foo at offset 8, and searching up goes back to Foo.
                form._findButton.PerformClick();
                Assert.Equal("Foo", edit.SelectedText);
                form._findButton.PerformClick();
                Assert.Equal("foo", edit.SelectedText);
                form._searchUpCheckBox.Checked = true;
                form._findButton.PerformClick();
                Assert.Equal("Foo", edit.SelectedText);
                form._searchUpCheckBox.Checked = false;

                edit.GoToLine(2);
                form._matchWholeWordCheckBox.Checked = true;
                form._findButton.PerformClick();
                Assert.Equal("foo", edit.SelectedText);
                form._matchWholeWordCheckBox.Checked = false;

                // With this checkbox on, b[aeiou]z is matched as a regular expression and finds
                // baz.
                form._searchTypeCheckBox.Checked = true;
                form._findTextBox.Text = "b[aeiou]z";
                form._findButton.PerformClick();
                Assert.Equal("baz", edit.SelectedText);
                // An unbalanced ( is not a valid pattern; the status label shows the error
                // message.
                form._findTextBox.Text = "(";
                form._findButton.PerformClick();
                Assert.Equal(Resources.FindReplaceForm_Error_Message, form._statusLabel.Text);
                // Choice 1 makes ? stand for any one character: F?Ob matches FOOb in FOObar, with
                // case ignored.
                form._searchTypeComboBox.SelectedIndex = 1;
                form._findTextBox.Text = "F?Ob";
                form._findButton.PerformClick();
                Assert.Equal("FOOb", edit.SelectedText);
                // The next find reaches the point where the search began and reports that in the
                // status label instead of selecting.
                form._findButton.PerformClick();
                Assert.Equal(Resources.FindReplaceForm_PastSearchStartOffset_Message, form._statusLabel.Text);
                form._searchTypeCheckBox.Checked = false;

                // For text that is not found, the message is formatted with the searched text.
                form._findTextBox.Text = "zzz";
                form._findButton.PerformClick();
                Assert.Equal(string.Format(Resources.FindReplaceForm_NotFound_Message, "zzz"), form._statusLabel.Text);

                form._findTextBox.Text = "foo";
                form._replaceTextBox.Text = "qux";
                // A plain, case-insensitive replace all: Foo, foo, FOO and foo give the 4
                // replacements, and bar and baz are left as they were.
                form._replaceAllButton.PerformClick();
                Assert.Equal(string.Format(Resources.FindReplaceForm_OccurrencesReplaced_Message, 4), form._statusLabel.Text);
                Assert.Equal("qux bar qux\nquxbar qux baz", edit.GetSource());

                form._findTextBox.Text = "bar";
                form._markWithCheckBox.Checked = true;
                // Each line holding bar gets a Bookmark indicator, here both lines (indexes 0 and
                // 1); quxbar counts because whole-word matching is off.
                form._markAllButton.PerformClick();
                Assert.Equal(new[] { 0, 1 }, Editor(edit).Document.LineIndicators.GetLines("Bookmark"));
                // Close disposes the form rather than hiding it.
                form._closeButton.PerformClick();
                Assert.True(form.IsDisposed);
            }
        }
    }
}
