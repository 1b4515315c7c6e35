/*
 * Exercises CplEdit's editing surface. It covers per-function documents with their own scroll
 * position, HTML export coloured like the editor, undo and redo with the modified flag and event,
 * line commenting, read-only mode, renames through host events, the F12 keys, Enter in multiline
 * mode and the push-service calls. Tests host the control on a shown form or use it without a
 * parent. They feed it keys by invoking Control's protected OnKeyDown and WndProc through
 * reflection, so CplEdit's own handlers see them. Results are read from GetSource, the selection
 * and the SyntaxEditor's selected view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using MideTo;
using PushService;
using Xunit;

namespace Tests
{
    public class CplEditTests
    {
        /// <summary>
        /// A shown host form with a CplEdit filling it.
        /// </summary>
        static Form Host(out CplEdit edit)
        {
            Form form = new Form { Size = new Size(400, 300) };
            edit = new CplEdit { Dock = DockStyle.Fill };
            form.Controls.Add(edit);
            form.Show();
            return form;
        }

        static EditorView View(CplEdit edit)
        {
            // The SyntaxEditor is CplEdit's first child; its selected view holds the caret, scroll
            // position and selection.
            return ((SyntaxEditor)edit.Controls[0]).SelectedView;
        }

        /// <summary>
        /// The text box the user types into.
        /// </summary>
        static Control Box(CplEdit edit)
        {
            return edit.Controls[0].Controls[0];
        }

        /// <summary>
        /// A key pressed in the editor's box, as its key handling gets it (modifiers included).
        /// </summary>
        static void KeyDown(CplEdit edit, Keys keys)
        {
            // Invoking the protected OnKeyDown through reflection runs the box's key handlers,
            // with the modifiers inside KeyEventArgs, and needs no focus or real keyboard.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Box(edit), new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>
        /// A character typed into the editor's box (WM_CHAR).
        /// </summary>
        static void Type(CplEdit edit, char c)
        {
            Message message = Message.Create(Box(edit).Handle, 0x102, (IntPtr)c, IntPtr.Zero);
            // WM_CHAR is passed straight to the protected WndProc, so the character takes the same
            // path as a typed one.
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Box(edit), new object[] { message });
        }

        [Fact]
        public void FunctionsKeepTheirOwnDocumentAndScrollPosition()
        {
            using (Form form = Host(out CplEdit edit))
            {
                string source = string.Join("\n", Enumerable.Range(1, 80).Select(i => "x" + i + " = " + (i == 60 ? new string('9', 300) : "1") + ";"));
                Assert.True(edit.AddFunc("a", "p", source));
                Assert.True(edit.AddFunc("b", "", "y = 2;"));
                // A second function named a is refused.
                Assert.False(edit.AddFunc("a", "", ""));

                Assert.True(edit.EditFunc("a"));
                edit.SelectLine(60);
                int top = View(edit).FirstVisibleDisplayLineIndex, x = View(edit).FirstVisibleX;
                Assert.True(top > 0 && x > 0);
                Assert.True(edit.EditFunc("b"));
                Assert.Equal("b", edit.CurrentFunc());
                Assert.Equal("y = 2;", edit.GetSource());
                // b opens at the top, not at a's scroll position.
                Assert.Equal(0, View(edit).FirstVisibleDisplayLineIndex);
                Assert.True(edit.EditSource("y = 3;"));
                // Returning to a brings back its source, its first visible line and its x offset
                // as recorded before switching away.
                Assert.True(edit.EditFunc("a"));
                Assert.Equal(source, edit.GetSource());
                Assert.Equal(top, View(edit).FirstVisibleDisplayLineIndex);
                Assert.Equal(x, View(edit).FirstVisibleX);
                // b keeps the edit made while it was shown.
                Assert.Equal("y = 3;", edit.GetFunc("b"));

                // Renaming moves the source to c; the old name then reads as "", like any unknown
                // function.
                Assert.True(edit.RenameFunc("b", "c", "q"));
                Assert.Equal("y = 3;", edit.GetFunc("c"));
                Assert.Equal("", edit.GetFunc("b"));
                // Renaming onto an existing name is refused.
                Assert.False(edit.RenameFunc("c", "a", ""));
                Assert.True(edit.RemoveFunc("c"));
                Assert.False(edit.EditFunc("c"));
                Assert.False(edit.RemoveFunc("c"));
                Assert.False(edit.RenameFunc("unknown", "d", ""));
                // Removing or renaming other functions leaves a as the current function.
                Assert.Equal("a", edit.CurrentFunc());
            }
        }

        [Fact]
        public void FunctionAsHtmlIsColouredByTokenClassAndEncoded()
        {
            using (CplEdit edit = new CplEdit())
            using (Form form = new Form { Controls = { edit } })
            {
                try
                {
                    edit.AddSystemFunc("Beep", "n", "sounds");
                    edit.AddFunc("f", "", "if (a < b) Beep(1); // a & b");
                    string html = edit.GetFuncAsHtml("f");
                    // Each span's trimmed text becomes a key for its colour; ToDictionary throws
                    // on a repeated key, so each coloured text may appear in only one span.
                    Dictionary<string, string> colours = Regex.Matches(html, "<span style=\"color:#(\\w{6})\">([^<]*)</span>").Cast<Match>()
                        .ToDictionary(m => m.Groups[2].Value.Trim(), m => m.Groups[1].Value);
                    string keyword = colours["if"], system = colours["Beep"], comment = colours["// a &amp; b"];
                    // The keyword, the system function and the comment get three distinct colours,
                    // none of them black.
                    Assert.Equal(4, new[] { keyword, system, comment, "000000" }.Distinct().Count());
                    // < is HTML-encoded in the output, as the & inside the comment is.
                    Assert.Contains("a &lt; b", html);
                    Assert.Equal("", edit.GetFuncAsHtml("unknown"));
                    edit.EditFunc("f");
                    form.Show();
                    ((RichTextBox)Box(edit)).Select(0, 2);
                    // Offsets 0 and 1 are "if"; the editor paints them in the same colour that the
                    // HTML gives the keyword.
                    Assert.Equal(ColorTranslator.FromHtml("#" + keyword).ToArgb(), ((RichTextBox)Box(edit)).SelectionColor.ToArgb());
                }
                finally
                {
                    // Clears the registered system function even when an assertion fails.
                    edit.ClearSystemFunc();
                }
            }
        }

        [Fact]
        public void EditingUndoCommentLinesReadOnlyAndModified()
        {
            using (Form form = Host(out CplEdit edit))
            {
                const string source = "a = 1;\nb = 2;\nc = 3;";
                int modified = 0;
                edit.DocumentModified += () => modified++;
                edit.AddFunc("f", "", source);
                edit.EditFunc("f");
                Assert.False(edit.Modified);
                Assert.False(edit.CanUndo);

                edit.GoToLine(2);
                edit.SelectedText = "x = 0;\n";
                Assert.Equal("a = 1;\nx = 0;\nb = 2;\nc = 3;", edit.GetSource());
                Assert.True(edit.Modified);
                Assert.Equal(1, modified);
                edit.Undo();
                Assert.Equal(source, edit.GetSource());
                // Undo puts the caret back at 7; Redo below puts it at 14, after the 7 characters
                // of "x = 0;\n".
                Assert.Equal(7, View(edit).CaretOffset);
                Assert.True(edit.CanRedo);
                edit.Redo();
                Assert.Equal("a = 1;\nx = 0;\nb = 2;\nc = 3;", edit.GetSource());
                Assert.Equal(14, View(edit).CaretOffset);
                // The insert, the undo and the redo each raised the event once, giving 3.
                Assert.Equal(3, modified);

                edit.SelectLine(3);
                Assert.Equal("b = 2;", edit.SelectedText);
                edit.GoToLine(4);
                Assert.Equal("c", edit.CurrentWordText);

                // With every line selected and none commented, the toggle puts // at the start of
                // each line; toggling again removes them.
                edit.SelectAll();
                edit.ToggleComment();
                Assert.Equal("//a = 1;\n//x = 0;\n//b = 2;\n//c = 3;", edit.GetSource());
                edit.ToggleComment();
                Assert.Equal("a = 1;\nx = 0;\nb = 2;\nc = 3;", edit.GetSource());

                // Read-only refuses EditSource, which returns false and leaves the source as it
                // was.
                edit.ReadOnly = true;
                Assert.False(edit.EditSource("gone"));
                Assert.Equal("a = 1;\nx = 0;\nb = 2;\nc = 3;", edit.GetSource());
                edit.ReadOnly = false;
                Assert.True(edit.EditSource("new"));
                Assert.Equal("new", edit.GetSource());
            }
        }

        [Fact]
        public void RenameThroughTheHostAndF12KeysRaiseTheirEvents()
        {
            using (Form form = Host(out CplEdit edit))
            {
                // count appears twice in the code and once inside the comment.
                edit.AddFunc("f", "", "count = 1;\ntotal = count + count; // count");
                edit.EditFunc("f");
                List<string> raised = new List<string>();
                edit.RenameVariable += (string name, ref string value) => { raised.Add(name); value = "n"; };
                // Nothing is selected, and the caret at offset 0 is on count, which the host
                // renames to n; the count inside the comment is left alone.
                edit.RenameSelectedText();
                Assert.Equal("n = 1;\ntotal = n + n; // count", edit.GetSource());

                edit.RenameVariableEx += (int line, int position, string name, ref string newName, ref string newSource) =>
                {
                    raised.Add(line + ":" + position + " " + name + " " + newName);
                    newSource = "sum = n;";
                };
                edit.GoToLine(2);
                edit.RenameSelectedText();
                Assert.Equal(new[] { "count", "total", "2:1 total n" }, raised);
                Assert.Equal("sum = n;", edit.GetSource());

                edit.GotoImplementation += name => raised.Add("goto " + name);
                edit.Search += name => raised.Add("search " + name);
                // Puts the caret at offset 7 of "sum = n;", just after n, with nothing selected.
                View(edit).SelectRange(7, 0);
                // F12 raises GotoImplementation and Shift+F12 raises Search, each with the word at
                // the caret, n.
                KeyDown(edit, Keys.F12);
                KeyDown(edit, Keys.F12 | Keys.Shift);
                // Skip(3) drops the three entries logged by the renames.
                Assert.Equal(new[] { "goto n", "search n" }, raised.Skip(3));
            }
        }

        [Fact]
        public void PushServiceRefusesTheLicenceAndKnowsNoGuid()
        {
            using (CplEdit edit = new CplEdit())
            {
                // A refused licence returns its status code and an empty GUID.
                Assert.Equal((int)PushStatus.LicenceRefused, edit.CreateGuid("licence", "tag", out string guid));
                Assert.Equal("", guid);
                // A GUID string the service does not know gives UnknownGuid and an empty key, and
                // the same status on delete.
                Assert.Equal((int)PushStatus.UnknownGuid, edit.CreateAccessKey("{0D6C1E35-2B7A-4E55-9F3B-7A5C1D2E3F40}", out string key));
                Assert.Equal("", key);
                Assert.Equal((int)PushStatus.UnknownGuid, edit.DeleteGuid("{0D6C1E35-2B7A-4E55-9F3B-7A5C1D2E3F40}"));
                // Sending to the unknown GUID must return without throwing; nothing else is
                // checked.
                edit.SendPushNotification("{0D6C1E35-2B7A-4E55-9F3B-7A5C1D2E3F40}", "tag", "hello");
            }
        }

        [Fact]
        public void MultilineMode_DecidesWhetherEnterBreaksTheLine()
        {
            using (Form form = Host(out CplEdit edit))
            {
                edit.EditSource("ab");
                // Puts the caret between a and b.
                View(edit).SelectRange(1, 0);
                Type(edit, '\r');
                Assert.Equal("a\nb", edit.GetSource());
                // With MultilineMode off, the same Enter leaves the text unchanged.
                edit.MultilineMode = false;
                Type(edit, '\r');
                Assert.Equal("a\nb", edit.GetSource());
            }
        }

        [Fact]
        public void Rename_WithoutANewNameOrWhenTheHostClearsItLeavesTheText()
        {
            using (CplEdit edit = new CplEdit())
            {
                edit.EditSource("a = b;");
                string answer = "";
                // The host answers with an empty name, so the first rename changes nothing.
                edit.RenameVariable += (string name, ref string value) => value = answer;
                edit.RenameSelectedText();
                answer = "c";
                // RenameVariable now answers c, but RenameVariableEx clears the new name, so the
                // text still reads "a = b;".
                edit.RenameVariableEx += (int line, int position, string name, ref string newName, ref string newSource) => newName = "";
                edit.RenameSelectedText();
                Assert.Equal("a = b;", edit.GetSource());
            }
        }

        [Fact]
        public void ToggleComment_CommentsMixedLinesAndKeepsIndent()
        {
            using (CplEdit edit = new CplEdit())
            {
                edit.EditSource("  //a;\nb;\nc;");
                edit.SelectLine(1);
                edit.ToggleComment();
                Assert.Equal("  a;\nb;\nc;", edit.GetSource());
                View(edit).SelectRange(0, 8);
                edit.ToggleComment();
                Assert.Equal("//  a;\n//b;\nc;", edit.GetSource());
            }
        }
    }
}
