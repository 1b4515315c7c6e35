/*
 * Runs a Windows Forms host that puts each MideTo control on its own tab, configures it through
 * its public members, answers its query events from fixed in-memory data and prints what the
 * controls report to the console. The constructor adds the controls in tab order, and each Add
 * method creates its control with AddTab, wires its handlers and then calls it. A menu strip
 * carries a CplEdit menu that is enabled only while that tab is selected. The LoggerPropertiesGrid
 * reads a SQLite file rebuilt in the temp folder on every start, and the Imation control is
 * created only when it is first shown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using MideTo;

namespace Example
{
    /// <summary>
    /// Plays the COM host: places each control on a tab, sets it going through its public members,
    /// answers its events from the example's own small data and prints what it reports.
    /// </summary>
    class HostForm : Form
    {
        /// <summary>
        /// Cycled by row number in CellValue, so row 7 gives Names[7 % 5] = "Carl".
        /// </summary>
        static readonly string[] Names = { "Anna", "Bert", "Carl", "Dora", "Emil" };
        /// <summary>
        /// Folder of the running executable; the snippet folder and the SQL view script are looked
        /// up beside it.
        /// </summary>
        static readonly string BaseFolder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Level is fixed to 1 and isOnCallServiceEnabled to 0 for every row; rid, group, text and
        /// logging come from the parameters set in CreateDatabase.
        /// </summary>
        const string INSERT_LOGGER = "insert into LoggerProperties (rid, GroupName, Level, Text1, isLoggingEnabled, isOnCallServiceEnabled) "
            + "values (@rid, @group, 1, @text, @logging, 0)";

        TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        MenuStrip _menu = new MenuStrip();

        /// <summary>
        /// Windows Forms and COM controls need the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new HostForm());
        }

        public HostForm()
        {
            Text = "MideTo controls";
            Size = new Size(900, 600);
            // The Fill-docked tabs are added before the menu strip. The later-added menu is docked
            // first, so it keeps the top edge and the tabs fill the rest; in the reverse order the
            // tabs would take the whole form and the menu would cover them.
            Controls.Add(_tabs);
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            // Each call adds one tab, so the tabs appear in this order and CplEdit's tab is the
            // one selected at start.
            AddCplEdit();
            AddVirtualGrid();
            AddLoggerPropertiesGrid();
            AddLogBookGrid();
            AddImation();
        }

        static void Print(string control, string text)
        {
            Console.WriteLine(control + ": " + text);
        }

        /// <summary>
        /// Generic so that each caller gets its control back with its own type; Fill docking makes
        /// the control follow the size of its tab page.
        /// </summary>
        T AddTab<T>(string title, T control) where T : Control
        {
            TabPage page = new TabPage(title);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            _tabs.TabPages.Add(page);
            return control;
        }

        #region CplEdit
        void AddCplEdit()
        {
            CplEdit edit = AddTab("CplEdit", new CplEdit());
            // The group names Sys and C_ are prefixes of the system functions and the constant
            // registered after them.
            edit.AddSystemFuncGroup("Sys");
            edit.AddSystemFunc("SysPrint", "text", "Prints a text");
            edit.AddSystemFunc("SysWait", "ms", "Waits");
            edit.AddConstantGroup("C_");
            edit.AddConstant("C_MAX");
            edit.AddGlobalVar("gCounter");
            // The two bodies use SysPrint, SysWait, C_MAX and gCounter, so every registered name
            // appears in the edited code.
            edit.AddFunc("Main", "", "// Counts up to C_MAX\nvar i = 0;\nif (i < C_MAX)\n{\n    SysPrint(\"below\");\n}\nelse\n{\n    gCounter += 1;\n}\nreturn i;\n");
            edit.AddFunc("Helper", "a, b", "switch (a)\n{\n    case 1:\n        SysWait(b);\n        break;\n    default:\n        break;\n}\n");
            edit.EditFunc("Main");
            edit.CodeSnippetFolder = Path.Combine(BaseFolder, "Snippets");

            // Handlers hand their answers back through ref parameters: GetValue gives "3" for
            // gCounter and "?" for any other name, and IsVarName accepts only gCounter and i.
            edit.GetValue += (string name, ref string value) => { value = name == "gCounter" ? "3" : "?"; Print("CplEdit", "GetValue " + name); };
            edit.IsVarName += (string name, ref bool result) => { result = name == "gCounter" || name == "i"; };
            // Proposes the old name plus "_new", so gCounter becomes gCounter_new.
            edit.RenameVariable += (string name, ref string value) => { value = name + "_new"; Print("CplEdit", "RenameVariable " + name); };
            edit.RenameVariableEx += (int line, int position, string name, ref string newName, ref string newSource) => Print("CplEdit", "RenameVariableEx " + name + " -> " + newName + " at " + line + ":" + position);
            edit.GotoImplementation += name => Print("CplEdit", "GotoImplementation " + name);
            edit.Search += name => Print("CplEdit", "Search " + name);
            // CurrentFunc is read when the event fires, so the function open at the moment of the
            // change is printed.
            edit.DocumentModified += () => Print("CplEdit", "DocumentModified in " + edit.CurrentFunc());
            edit.FocusLost += () => Print("CplEdit", "FocusLost");
            edit.Click += () => Print("CplEdit", "Click");
            Print("CplEdit", "editing " + edit.CurrentFunc() + ", functions Main and Helper");
            AddCplEditMenu(edit);
        }

        /// <summary>
        /// The host's own menu of CplEdit commands, enabled while its tab is shown; each item calls
        /// the control and prints what comes back. Step sets the current function's next line as
        /// the current statement, as a debugger stepping through it would.
        /// </summary>
        void AddCplEditMenu(CplEdit edit)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem("CplEdit");
            _menu.Items.Add(menu);
            // The editor's parent is the TabPage that AddTab created. The menu starts enabled
            // because the CplEdit tab is selected first and no change has fired yet.
            _tabs.SelectedIndexChanged += (s, e) => menu.Enabled = _tabs.SelectedTab == edit.Parent;
            // Captured by the Step and Stop debugging handlers, so its value lasts between clicks;
            // Stop debugging resets it to 0.
            int step = 0;
            ToolStripItemCollection items = menu.DropDownItems;
            items.Add("Find / Replace", null, (s, e) => edit.FindReplace());
            items.Add("Member list", null, (s, e) => Print("CplEdit", "ShowIntelliPromptMemberList " + edit.ShowIntelliPromptMemberList()));
            items.Add("Insert snippet", null, (s, e) => Print("CplEdit", "ShowInsertSnippetPopup " + edit.ShowInsertSnippetPopup()));
            items.Add("Toggle breakpoint", null, (s, e) =>
            {
                int line;
                // The line number comes back through the out parameter; true is printed as set and
                // false as cleared.
                bool set = edit.ToggleBreakpoint(out line);
                Print("CplEdit", "ToggleBreakpoint line " + line + ": " + (set ? "set" : "cleared"));
            });
            items.Add("Step", null, (s, e) =>
            {
                edit.SetCurrentLine(edit.CurrentFunc(), ++step);
                Print("CplEdit", "SetCurrentLine " + edit.CurrentFunc() + " " + step);
            });
            items.Add("Stop debugging", null, (s, e) =>
            {
                step = 0;
                edit.ClearCurrentLine();
                Print("CplEdit", "ClearCurrentLine");
            });
            items.Add("Rename", null, (s, e) => edit.RenameSelectedText());
            items.Add("Create push GUID", null, (s, e) =>
            {
                string guid;
                int status = edit.CreateGuid("EXAMPLE-HOST-LICENCE-0001", "Example", out guid);
                Print("CplEdit", "CreateGuid status " + status + ", GUID \"" + guid + "\"");
            });
        }
        #endregion

        #region VirtualGrid
        void AddVirtualGrid()
        {
            VirtualGrid grid = AddTab("VirtualGrid", new VirtualGrid());
            // The grid gets its size through out parameters: 1000 rows and 7 columns.
            grid.QueryRowCount += (out bool ok, out int count) => { ok = true; count = 1000; };
            grid.QueryColCount += (out bool ok, out int count) => { ok = true; count = 7; };
            grid.QueryCellValue += (out bool ok, int row, int col, out string value) =>
            {
                ok = true;
                // Row 0 holds the headings and column 0 the row numbers. Row 0, column 3 gives
                // "Square"; row 12, column 0 gives "12"; every other cell comes from CellValue.
                if (row == 0)
                    value = col == 0 ? "" : new[] { "", "Name", "Row", "Square", "State", "Choice", "Hex", "Level" }[col];
                else if (col == 0)
                    value = row.ToString();
                else
                    value = CellValue(row, col);
            };
            grid.QueryCellBackColor += (out bool ok, int row, int col, out int color) =>
            {
                // ok is true only for even rows above 0, so row 2 yields true while rows 0 and 3
                // yield false. color is still assigned on every call because it is an out
                // parameter.
                ok = row > 0 && row % 2 == 0;
                color = Color.Honeydew.ToArgb();
            };
            grid.RowHeightsChanging += (from, to, heights) => Print("VirtualGrid", "RowHeightsChanging " + from + ".." + to);
            grid.ColWidthsChanging += (from, to, widths) => Print("VirtualGrid", "ColWidthsChanging " + from + ".." + to);
            // cancel is set to false on every call; the values argument is not read.
            grid.ColsHiding += (int from, int to, object values, out bool cancel) => { cancel = false; Print("VirtualGrid", "ColsHiding " + from + ".." + to); };
            // The tip is built from column 1, so row 12 gives "Row 12: Carl".
            grid.QueryScrollTipFeedback += (out bool ok, int row, int col, out string feedback) => { ok = true; feedback = "Row " + row + ": " + CellValue(row, 1); };
            grid.Click += () => Print("VirtualGrid", "Click");

            // Column 4 gets the four 16-pixel frames from ImageStrip; its cell values, row % 4,
            // run from 0 to 3.
            grid.SetImageStrip(4, 16, ImageStrip(16));
            // Column 5 gets a newline-separated choice list and a ComboBox cell type; CellValue
            // fills this column only with these three words.
            grid.SetChoiceList(5, "low\nmiddle\nhigh");
            grid.SetCellType(5, "ComboBox");
            // Column 7 gets three dot images, one per colour; its cell values, row % 3, run from 0
            // to 2.
            grid.SetImageList(7, new[] { Color.Green, Color.Yellow, Color.Red }.Select(Dot).ToArray());
            grid.AllowResizeCols = true;
            grid.AllowResizeRows = true;
            grid.VerticalScrollTips = true;
            grid.SetColWidth(1, 80);
            grid.SetRowHeight(-1, -1, 22);
            grid.FreezeColRange(1, 1);
            grid.SetCurrentCell(1, 1, 0);
            Print("VirtualGrid", grid.RowCount + " rows, " + grid.ColCount + " columns, cell 1/1 = " + grid.GetCellText(1, 1));
        }

        /// <summary>
        /// Derives each data cell from the row number alone. Row 10 gives Anna (10 % 5 = 0), "10",
        /// "100", "2", "middle" (10 % 3 = 1), "0xA" in column 6 and "1" in column 7.
        /// </summary>
        static string CellValue(int row, int col)
        {
            switch (col)
            {
                case 1: return Names[row % Names.Length];
                case 2: return row.ToString();
                case 3: return (row * row).ToString();
                case 4: return (row % 4).ToString();
                case 5: return new[] { "low", "middle", "high" }[row % 3];
                case 7: return (row % 3).ToString();
                // Column 6 and any column not listed fall through to here and get the row number
                // in hex, so row 255 gives "0xFF".
                default: return "0x" + row.ToString("X");
            }
        }

        static Image Dot(Color color)
        {
            // The bitmap goes back to the caller undisposed; only the graphics and the brush are
            // disposed here.
            Bitmap image = new Bitmap(12, 12);
            using (Graphics g = Graphics.FromImage(image))
            using (Brush brush = new SolidBrush(color))
                g.FillEllipse(brush, 1, 1, 10, 10);
            return image;
        }

        /// <summary>
        /// A strip of four square frames, each in its own colour, as PNG bytes.
        /// </summary>
        static byte[] ImageStrip(int size)
        {
            Color[] colors = { Color.Green, Color.Yellow, Color.Orange, Color.Red };
            // The frames sit side by side: with size 16 the strip is 64 by 16, frame i starts at x
            // = 16 * i, and each circle is inset by one pixel.
            using (Bitmap strip = new Bitmap(size * colors.Length, size))
            using (Graphics g = Graphics.FromImage(strip))
            using (MemoryStream stream = new MemoryStream())
            {
                for (int i = 0; i < colors.Length; i++)
                    using (Brush brush = new SolidBrush(colors[i]))
                        g.FillEllipse(brush, i * size + 1, 1, size - 2, size - 2);
                // Saved while the bitmap and graphics are still open; ToArray copies the bytes, so
                // the array outlives the disposed stream.
                strip.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
        #endregion

        #region LoggerPropertiesGrid
        void AddLoggerPropertiesGrid()
        {
            LoggerPropertiesGrid grid = AddTab("LoggerPropertiesGrid", new LoggerPropertiesGrid());
            // Only "GroupName" is translated, to "Group"; every other text is returned unchanged.
            grid.Translate += (string text, out string translated) => translated = text == "GroupName" ? "Group" : text;
            grid.EnableLogging += (rid, state) => Print("LoggerPropertiesGrid", "EnableLogging " + rid + " " + state);
            grid.EnableOnCallService += (rid, state) => Print("LoggerPropertiesGrid", "EnableOnCallService " + rid + " " + state);
            grid.Click += () => Print("LoggerPropertiesGrid", "Click");

            // The file is built before OpenDatabase is called, and the column list names the
            // columns that CreateDatabase fills.
            string file = CreateDatabase();
            bool opened = grid.OpenDatabase(file, "RID,GroupName,Level,Text1,isLoggingEnabled,isOnCallServiceEnabled");
            Print("LoggerPropertiesGrid", "OpenDatabase " + file + ": " + opened);
        }

        /// <summary>
        /// Makes a database in a temporary folder from the shipped view, with a few rows.
        /// </summary>
        static string CreateDatabase()
        {
            // A fixed path that is rebuilt on every run. CreateDirectory comes first because
            // File.Delete does nothing for a missing file but throws when the folder is missing.
            string file = Path.Combine(Path.GetTempPath(), "MideToExample", "loggers.db");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    // The whole script runs as one command, and it has to create the
                    // LoggerProperties table that the inserts below write to.
                    command.CommandText = File.ReadAllText(Path.Combine(BaseFolder, "LoggerPropertiesView.sql"));
                    command.ExecuteNonQuery();
                }
                string[] groups = { "Pumps", "Boilers", "Alarms" };
                // Six rows with rid 1 to 6. The group is groups[i % 3], so rid 1 is Boilers, rid 2
                // Alarms and rid 3 Pumps; logging is true for even rids.
                for (int i = 1; i <= 6; i++)
                {
                    // A new command for each row, so the parameters of earlier rows do not pile up
                    // on it.
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = INSERT_LOGGER;
                        command.Parameters.AddWithValue("@rid", i);
                        command.Parameters.AddWithValue("@group", groups[i % groups.Length]);
                        command.Parameters.AddWithValue("@text", "Logger " + i);
                        command.Parameters.AddWithValue("@logging", i % 2 == 0);
                        command.ExecuteNonQuery();
                    }
                }
            }
            return file;
        }
        #endregion

        #region LogBookGrid
        void AddLogBookGrid()
        {
            LogBookGrid grid = AddTab("LogBookGrid", new LogBookGrid());
            grid.Click += () => Print("LogBookGrid", "Click");
        }
        #endregion

        #region Imation
        /// <summary>
        /// Creates the SDK the first time the tab is shown, when the user first asks for the camera view.
        /// The SDK's child window then fills the Imation control and is shown, hidden and moved with it.
        /// </summary>
        void AddImation()
        {
            Imation imation = AddTab("Imation", new Imation());
            // Undoes the Fill docking that AddTab set, so the control keeps its own size instead
            // of following the tab page.
            imation.Dock = DockStyle.None;
            imation.Click += () => Print("Imation", "Click");
            // Declared as null first so the lambda can name itself when it unsubscribes.
            EventHandler create = null;
            create = (s, e) =>
            {
                // VisibleChanged also fires when the control is hidden, so the handler goes on
                // only once the control is visible.
                if (!imation.Visible)
                    return;
                // Unsubscribed before creating, so later tab switches never call CreateImation a
                // second time.
                imation.VisibleChanged -= create;
                imation.CreateImation(320, 240);
                // Sets the event and state of item 1, then reads both back and prints them
                // together with a result.
                imation.SetEvent(1, 4);
                imation.SetState(1, 2);
                Print("Imation", "event " + imation.GetEvent(1) + ", state " + imation.GetState(1) + ", result " + imation.GetResult(1, "Double"));
            };
            imation.VisibleChanged += create;
        }
        #endregion
    }
}
