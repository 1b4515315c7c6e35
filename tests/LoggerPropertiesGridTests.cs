/*
 * Tests for LoggerPropertiesGrid against SQLite files built for each test. Each database comes
 * from the shipped LoggerPropertiesView.sql, is filled with Rows, and lives in a temporary folder
 * that is made per test instance and deleted by Dispose. OpenDatabase takes a file and a
 * comma-separated list of visible columns. The tests then read the inner GridDataBoundGrid
 * (control.Controls[0]) and its bound DataTable. Click fakes a mouse-down at a cell's centre
 * through the protected OnMouseDown, which lets the tests check how ticking a flag spreads over
 * the selection and reaches the EnableLogging and EnableOnCallService events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MideTo;
using Mono.Data.Sqlite;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    public class LoggerPropertiesGridTests : IDisposable
    {
        /// <summary>
        /// Rows (lid, rid, GroupName, Level, Text1, isLoggingEnabled, isOnCallServiceEnabled): the
        /// view shows them as A, B, C, D (lids 2, 1, 5, 4); rid 60000 is left out.
        /// </summary>
        static readonly object[][] Rows =
        {
            new object[] { 1, 100, "B", 1, "b", 0, 1 }, new object[] { 2, 200, "A", 1, "a", 0, 1 }, new object[] { 3, 60000, "A0", 1, "x", 0, 1 },
            new object[] { 4, 300, "D", 2, "d", 0, 1 }, new object[] { 5, 400, "C", 2, "c", 0, 1 }
        };

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder; the GUID in
        /// "N" format keeps names apart across runs.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "LoggerPropertiesGridTests-" + Guid.NewGuid().ToString("N"));

        public LoggerPropertiesGridTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The recursive delete removes every database file the test made along with the
            // folder.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A database made from the shipped LoggerPropertiesView.sql, holding Rows.
        /// </summary>
        string Database()
        {
            // Each call uses a new file name, so two databases in one test never share data.
            string file = Path.Combine(_folder, Guid.NewGuid().ToString("N") + ".db");
            // The script is read from the folder of the test assembly, so it has to be copied to
            // the build output.
            string sql = Path.Combine(Path.GetDirectoryName(typeof(LoggerPropertiesGridTests).Assembly.Location), "LoggerPropertiesView.sql");
            Execute(file, File.ReadAllText(sql));
            foreach (object[] row in Rows)
                Execute(file, "INSERT INTO LoggerProperties (lid, rid, GroupName, Level, Text1, isLoggingEnabled, isOnCallServiceEnabled) "
                    + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", row);
            return file;
        }

        /// <summary>
        /// Runs sql on the file (made if missing), with the values as parameters @p0, @p1, ...
        /// </summary>
        static void Execute(string file, string sql, params object[] values)
        {
            // Each call opens and disposes its own connection, so no connection stays open on the
            // file between calls; the first call creates the file.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        static object[] Column(DataTable table, string name)
        {
            // Values come in the table's row order, which the flag test shows is the view order A,
            // B, C, D; the flag columns read back as bool.
            return table.Rows.Cast<DataRow>().Select(row => row[name]).ToArray();
        }

        /// <summary>
        /// The user clicks the middle of a cell, where a flag cell shows its check box.
        /// </summary>
        static void Click(GridDataBoundGrid grid, int row, int col)
        {
            GridModel model = grid.Model;
            // The point is the total width of the columns before col plus half of col's own width,
            // and the same with row heights. For example, columns of 20 and 60 before a 40-wide
            // column give x = 80 + 20 = 100.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, model.ColWidths.GetTotal(0, col - 1) + model.ColWidths.GetTotal(col, col) / 2,
                model.RowHeights.GetTotal(0, row - 1) + model.RowHeights.GetTotal(row, row) / 2, 0);
            // OnMouseDown is protected, so it is found on Control by reflection; Invoke still
            // dispatches virtually, so the grid's own override runs.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
        }

        [Fact]
        public void OpenDatabaseShowsTheViewWithTheHostsHeadersOncePerFile()
        {
            string file = Database();
            using (LoggerPropertiesGrid control = new LoggerPropertiesGrid())
            {
                // Each header text goes to the host through Translate, and the grid shows what the
                // host returns, here the text prefixed with "T:".
                control.Translate += (string text, out string translated) => translated = "T:" + text;
                // Only the listed columns stay visible; every other column of the view is hidden.
                Assert.True(control.OpenDatabase(file, "RID,GroupName,Text1,isLoggingEnabled"));
                GridDataBoundGrid grid = (GridDataBoundGrid)control.Controls[0];
                GridDataBoundGridModel model = grid.Model;
                int group = model.NameToColIndex("GroupName");

                // Grid rows start at 1, and row 0 holds the headers read below.
                Assert.Equal(new[] { "A", "B", "C", "D" }, Enumerable.Range(1, model.RowCount).Select(row => model[row, group].Text));
                Assert.Equal("T:GroupName", model[0, group].Text);
                foreach (string name in new[] { "Level", "Text2", "Text3", "Text4", "isOnCallServiceEnabled" })
                    Assert.True(model.Cols.Hidden[model.NameToColIndex(name)], name);
                foreach (string name in new[] { "RID", "GroupName", "Text1", "isLoggingEnabled" })
                    Assert.False(model.Cols.Hidden[model.NameToColIndex(name)], name);
                // Text1, the stretch column, takes what the other columns leave of the view.
                Assert.Equal(grid.ClientRectangle.Width, model.ColWidths.GetTotal(0, model.ColCount));
                Assert.True(model.ColWidths.GetTotal(0, group) > 0);

                // The cache goes by the file name: the same name shows the old rows, another name for
                // the same file reads it again.
                Execute(file, "DELETE FROM LoggerProperties");
                // The same name hits the cache, so the four deleted rows still show; the new
                // column list applies anyway and hides GroupName.
                Assert.True(control.OpenDatabase(file, "RID"));
                Assert.Equal(4, model.RowCount);
                Assert.True(model.Cols.Hidden[group]);
                // Adding "." to the path changes the name but not the file, so the cache misses
                // and the now-empty table is read.
                Assert.True(control.OpenDatabase(Path.Combine(_folder, ".", Path.GetFileName(file)), "RID"));
                Assert.Equal(0, model.RowCount);

                string text = Path.Combine(_folder, "text.db");
                File.WriteAllText(text, new string('x', 2000));
                // 2000 'x' characters do not make a SQLite database, so OpenDatabase returns
                // false. A missing file fails too and is not created, and after both failures the
                // grid shows no rows.
                Assert.False(control.OpenDatabase(text, "RID"));
                Assert.False(control.OpenDatabase(Path.Combine(_folder, "missing.db"), "RID"));
                Assert.False(File.Exists(Path.Combine(_folder, "missing.db")));
                Assert.Equal(0, model.RowCount);

                // A paint of the view refreshes its grid, and does not paint the view again.
                int paints = 0;
                control.Paint += (sender, e) => paints++;
                using (Form form = new Form())
                {
                    form.Controls.Add(control);
                    form.Show();
                    control.Refresh();
                }
                // Exactly one Paint was raised for the Refresh.
                Assert.Equal(1, paints);
            }
        }

        [Fact]
        public void AChangedFlagGoesToEverySelectedRowAndToTheHost()
        {
            string file = Database();
            using (LoggerPropertiesGrid control = new LoggerPropertiesGrid())
            {
                List<string> events = new List<string>();
                // The handlers record the first argument and the new state in call order, so each
                // list shows both which rows changed and their order.
                control.EnableLogging += (rid, state) => events.Add("log " + rid + " " + state);
                control.EnableOnCallService += (rid, state) => events.Add("call " + rid + " " + state);
                Assert.True(control.OpenDatabase(file, "RID,GroupName,isLoggingEnabled,isOnCallServiceEnabled"));
                GridDataBoundGrid grid = (GridDataBoundGrid)control.Controls[0];
                // The grid is bound to a DataTable, which the test reads to check the stored
                // values.
                DataTable table = (DataTable)grid.DataSource;
                int logging = grid.Model.NameToColIndex("isLoggingEnabled"), call = grid.Model.NameToColIndex("isOnCallServiceEnabled");

                // The user selects rows 2 and 3 (lids 1 and 5) and ticks the flag in row 2.
                grid.Selections.Ranges.Add(GridRangeInfo.Rows(2, 3));
                // The events carry the lids 1 and 5 of rows B and C, not their rid values 100 and
                // 400.
                Click(grid, 2, logging);
                // There is one event per selected row, in row order, each with the new state True.
                Assert.Equal(new[] { "log 1 True", "log 5 True" }, events);
                Assert.Equal(new object[] { false, true, true, false }, Column(table, "isLoggingEnabled"));
                // Row 3 shows the tick too, although only row 2 was clicked.
                Assert.Equal("True", grid.Model[3, logging].Text);

                events.Clear();
                // Both flags were 1, so a click in row 3 turns call off for B and C together.
                Click(grid, 3, call);
                Assert.Equal(new[] { "call 1 False", "call 5 False" }, events);
                Assert.Equal(new object[] { true, false, false, true }, Column(table, "isOnCallServiceEnabled"));
                // No row is left holding a Proposed version, which shows each change was ended
                // into its DataRow.
                Assert.DoesNotContain(table.Rows.Cast<DataRow>(), row => row.HasVersion(DataRowVersion.Proposed));

                // A tick in a row outside the selection selects that row alone first.
                events.Clear();
                // Row 4 (D, lid 4) lies outside the selection of rows 2 to 3, so the selection
                // becomes row 4 alone and only lid 4 changes.
                Click(grid, 4, logging);
                Assert.Equal(new[] { "log 4 True" }, events);
                Assert.Equal(new[] { 4 }, grid.Selections.GetSelectedRows(false, false).Select(range => range.Top));
            }
        }
    }
}
