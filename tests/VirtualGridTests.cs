/*
 * Exercises VirtualGrid, which gets its row and column counts, cell text, types, colours, choice
 * lists, alignment and images from host handlers or from its own Set calls. The control is driven
 * through the GridControl it hosts as its first child, so the tests check both what the host's
 * events receive and what that inner grid reports or draws. Each test builds a grid, wires
 * handlers, calls the public API or acts on the inner grid as a user would, and then reads cell
 * styles, event logs or rendered pixels back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MideTo;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    public class VirtualGridTests
    {
        /// <summary>
        /// The grid the control sits on, where the user's own actions (and the drawing) happen.
        /// </summary>
        static GridControl Inner(VirtualGrid grid)
        {
            return (GridControl)grid.Controls[0];
        }

        /// <summary>
        /// Fills a fresh style from the inner grid's model and fails the test if the model reports
        /// no info for that cell.
        /// </summary>
        static GridStyleInfo Cell(VirtualGrid grid, int row, int col)
        {
            GridStyleInfo style = new GridStyleInfo();
            Assert.True(Inner(grid).Model.GetCellInfo(row, col, style));
            return style;
        }

        /// <summary>
        /// Gives a grid whose host always answers the row and column count queries with the fixed
        /// numbers captured here.
        /// </summary>
        static VirtualGrid Sized(int rows, int cols)
        {
            VirtualGrid grid = new VirtualGrid();
            grid.QueryRowCount += (out bool ok, out int count) => { ok = true; count = rows; };
            grid.QueryColCount += (out bool ok, out int count) => { ok = true; count = cols; };
            return grid;
        }

        /// <summary>
        /// Builds a PNG holding a horizontal strip of square frames, one solid colour each, so the
        /// image is size × frames.Length wide and size tall.
        /// </summary>
        static byte[] Strip(int size, params Color[] frames)
        {
            using (Bitmap strip = new Bitmap(size * frames.Length, size))
            using (MemoryStream png = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(strip))
                {
                    for (int i = 0; i < frames.Length; i++)
                        using (Brush brush = new SolidBrush(frames[i]))
                            g.FillRectangle(brush, i * size, 0, size, size);
                }
                strip.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }

        [Fact]
        public void CellDataComesFromTheHostOrFromSetCalls()
        {
            using (VirtualGrid grid = new VirtualGrid())
            {
                bool answer = true;
                // The row count answer reads the captured flag, so clearing the flag later lets
                // the grid's own RowCount setting take over.
                grid.QueryRowCount += (out bool ok, out int count) => { ok = answer; count = 5; };
                grid.QueryColCount += (out bool ok, out int count) => { ok = true; count = 3; };
                // The host declines row 0, so that header row falls back to empty text; every
                // other row answers "row,col".
                grid.QueryCellValue += (out bool ok, int row, int col, out string value) => { ok = row > 0; value = row + "," + col; };
                // The host supplies a type for column 2 only, which leaves column 3 to the
                // SetCellType call below.
                grid.QueryCellType += (out bool ok, int row, int col, out string type) => { ok = col == 2; type = "CheckBox"; };
                grid.QueryCellTextColor += (out bool ok, int row, int col, out int color) => { ok = row == 1; color = Color.Red.ToArgb(); };
                grid.QueryCellBackColor += (out bool ok, int row, int col, out int color) => { ok = row == 2; color = Color.Yellow.ToArgb(); };
                // The host offers "x\ny" for every cell, yet column 3 shows a, b, c, so the list
                // from SetChoiceList wins over the host's answer.
                grid.QueryCellChoiceList += (out bool ok, int row, int col, out string list) => { ok = true; list = "x\ny"; };
                grid.QueryCellHorizontalAlignment += (out bool ok, int row, int col, out int a) => { ok = true; a = (int)GridHorizontalAlignment.Right; };
                grid.QueryCellVerticalAlignment += (out bool ok, int row, int col, out int a) => { ok = true; a = (int)GridVerticalAlignment.Middle; };
                grid.SetCellType(3, "ComboBox");
                grid.SetChoiceList(3, "a\nb\nc");
                grid.Readonly = true;

                Assert.Equal(5, grid.RowCount);
                Assert.Equal(3, grid.ColCount);
                Assert.Equal("2,3", grid.GetCellText(2, 3));
                Assert.Equal("", grid.GetCellText(0, 1));
                // Row 6 lies past the five rows the host reports, and its text comes back empty.
                Assert.Equal("", grid.GetCellText(6, 1));

                GridStyleInfo cell = Cell(grid, 1, 2);
                Assert.Equal("CheckBox", cell.CellType);
                Assert.Equal(Color.Red.ToArgb(), cell.TextColor.ToArgb());
                Assert.True(cell.BackColor.IsEmpty);
                // The newline-separated list arrives as separate entries.
                Assert.Equal(new[] { "x", "y" }, cell.ChoiceList.Cast<string>());
                Assert.Equal(GridHorizontalAlignment.Right, cell.HorizontalAlignment);
                Assert.Equal(GridVerticalAlignment.Middle, cell.VerticalAlignment);
                Assert.True(cell.ReadOnly);

                cell = Cell(grid, 2, 3);
                Assert.Equal("ComboBox", cell.CellType);
                Assert.Equal(new[] { "a", "b", "c" }, cell.ChoiceList.Cast<string>());
                Assert.Equal(Color.Yellow.ToArgb(), cell.BackColor.ToArgb());
                Assert.True(cell.TextColor.IsEmpty);
                // Readonly does not reach header row 0.
                Assert.False(Cell(grid, 0, 1).ReadOnly);

                answer = false;
                grid.RowCount = 7;
                Assert.Equal(7, grid.RowCount);
            }
        }

        [Fact]
        public void SizesAndHiddenColumnsFollowTheRules()
        {
            using (VirtualGrid grid = Sized(10, 6))
            {
                GridControl inner = Inner(grid);
                List<string> rows = new List<string>(), cols = new List<string>(), hiding = new List<string>();
                bool cancel = true;
                // Each size event is logged as "from..to=sizes", with the new sizes passed as an
                // int array.
                grid.RowHeightsChanging += (from, to, sizes) => rows.Add(from + ".." + to + "=" + string.Join(",", (int[])sizes));
                grid.ColWidthsChanging += (from, to, sizes) => cols.Add(from + ".." + to + "=" + string.Join(",", (int[])sizes));
                // The log records the requested hidden flags, and the out flag lets the host veto
                // the change through the captured cancel value.
                grid.ColsHiding += (int from, int to, object values, out bool c) => { hiding.Add(from + ".." + to + "=" + string.Join(",", (bool[])values)); c = cancel; };
                string text = "a rather long cell text";
                grid.QueryCellValue += (out bool ok, int row, int col, out string value) => { ok = row == 1 && col == 2; value = text; };

                grid.SetColWidth(2, 90);
                Assert.Equal(new[] { "2..2=90" }, cols);
                Assert.Equal(90, inner.GetColWidth(2));
                grid.ResizeColWidthsToFit();
                // Fitting widens column 2 beyond the measured width of its only text.
                Assert.True(inner.GetColWidth(2) > TextRenderer.MeasureText(text, inner.Font).Width);

                // The common row height reaches the host as rows -1..-1 once it changed.
                grid.AllowResizeRows = true;
                grid.SetRowHeight(2, 3, 25);
                grid.SetRowHeight(-1, -1, 30);
                Assert.Equal(30, inner.GetRowHeight(5));
                Assert.Equal(25, inner.GetRowHeight(3));
                int count = rows.Count;
                // Setting -1..-1 to 30 yields the last two events, 0..0=30 and then -1..-1=30, and
                // row 5, which was never set, now reads 30.
                Assert.Equal(new[] { "0..0=30", "-1..-1=30" }, rows.GetRange(count - 2, 2));
                Assert.Contains("2..3=25,25", rows);
                // Merely reading a row height must raise no further RowHeightsChanging events.
                inner.GetRowHeight(4);
                Assert.Equal(count, rows.Count);

                grid.SetColHidden(4, true);
                // The host vetoed the hide, so column 4 stays visible.
                Assert.False(inner.Cols.Hidden[4]);
                cancel = false;
                grid.FirstNoneHiddenColumn = 3;
                grid.SetColHidden(1, false);
                // With the first visible column set to 3, columns 1 and 2 stay hidden even after
                // SetColHidden(1, false).
                Assert.True(inner.Cols.Hidden[1] && inner.Cols.Hidden[2]);
                // The user unhides columns 0 to 2: only column 0 comes back.
                inner.SetColHidden(0, 2, false);
                Assert.True(inner.Cols.Hidden[1] && inner.Cols.Hidden[2]);
                grid.SetColHidden(4, true);
                grid.SetColHidden(5, true);
                // The user unhides columns 0 to 5: column 0 and 3 to 5 come back, 1 and 2 stay hidden.
                inner.SetColHidden(0, 5, false);
                Assert.False(inner.Cols.Hidden[4] || inner.Cols.Hidden[5]);
                Assert.True(inner.Cols.Hidden[1] && inner.Cols.Hidden[2]);
                // The log holds only one 0..0=False entry between the vetoed 4..4 and the later
                // 4..4. The FirstNoneHiddenColumn change, SetColHidden(1, false) and the user's
                // 0..2 unhide therefore report only column 0 between them. The 0..5 unhide is
                // split into 0..0 and 3..5, skipping 1 and 2.
                Assert.Equal(new[] { "4..4=True", "0..0=False", "4..4=True", "5..5=True", "0..0=False", "3..5=False,False,False" }, hiding);
            }
        }

        [Fact]
        public void ImageStripsImageListsAndBackgroundAreDrawn()
        {
            using (VirtualGrid grid = Sized(3, 3))
            {
                GridControl inner = Inner(grid);
                // Column 2 gets its list from SetImageList and column 3 from the host, so each
                // source can be checked by reference.
                Image[] list = { new Bitmap(4, 4) }, hostList = { new Bitmap(4, 4) };
                grid.QueryCellValue += (out bool ok, int row, int col, out string value) => { ok = true; value = "2"; };
                grid.QueryCellImageList += (out bool ok, int row, int col, out object images) => { ok = col == 3; images = hostList; };
                grid.SetImageList(2, list);
                // Column 1 gets two strips of four frames, 32 and 16 pixels square. Frame 2 is
                // Lime in one and Blue in the other, so the drawn colour shows which strip was
                // used.
                grid.SetImageStrip(1, 32, Strip(32, Color.White, Color.White, Color.Lime, Color.White));
                grid.SetImageStrip(1, 16, Strip(16, Color.Red, Color.Red, Color.Blue, Color.Red));
                grid.SetColWidth(0, 30);
                grid.SetColWidth(1, 40);

                int size;
                Image strip;
                Assert.True(grid.GetImageStripe(1, 1, out size, out strip));
                // At the default row height the 16-pixel strip is picked.
                Assert.Equal(16, size);
                grid.SetRowHeight(1, 1, 40);
                Assert.True(grid.GetImageStripe(1, 1, out size, out strip));
                Assert.Equal(32, size);
                // Once the row is 40 tall the 32-pixel strip is returned whole: 4 frames × 32 =
                // 128 pixels wide.
                Assert.Equal(128, strip.Width);
                // Column 2 has an image list but no strip.
                Assert.False(grid.GetImageStripe(2, 1, out size, out strip));
                grid.SetRowHeight(1, 1, 20);

                Assert.Same(list, Cell(grid, 1, 2).ImageList);
                Assert.Same(hostList, Cell(grid, 1, 3).ImageList);
                // The image index is the cell value "2" parsed as a number.
                Assert.Equal(2, Cell(grid, 1, 3).ImageIndex);
                // A strip column gets no image list in its style.
                Assert.Null(Cell(grid, 1, 1).ImageList);

                grid.SetBackgroundImage(Strip(8, Color.Green));
                // With a transparent grid, the one-frame green background image shows through.
                grid.TransparentBackground = true;
                using (Bitmap shot = new Bitmap(inner.Width, inner.Height))
                {
                    inner.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                    // Cell (1, 1) is x 30..70, y 20..40; frame 2 of the 16-pixel strip is centred at (42, 22).
                    Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(50, 30).ToArgb());
                    // This point lies outside cell (1, 1), where the background image shows.
                    Assert.Equal(Color.Green.ToArgb(), shot.GetPixel(120, 50).ToArgb());
                }
            }
        }

        [Fact]
        public void CurrentCellSelectedRowsAndScrollTips()
        {
            using (VirtualGrid grid = Sized(100, 4))
            {
                GridControl inner = Inner(grid);
                List<int> tips = new List<int>();
                // Logs each row the grid asks feedback for, so the test can check which moves
                // raised a scroll tip.
                grid.QueryScrollTipFeedback += (out bool ok, int row, int col, out string feedback) => { tips.Add(row); ok = true; feedback = "Row " + row; };
                int r, c;
                object selected;
                Assert.False(grid.GetCurrentCell(out r, out c));
                Assert.True(grid.SetCurrentCell(5, 2, 0));
                // Row 101 lies past the 100 rows, so the move is refused and the current cell
                // stays at (5, 2).
                Assert.False(grid.SetCurrentCell(101, 2, 0));
                Assert.True(grid.GetCurrentCell(out r, out c));
                Assert.Equal((5, 2), (r, c));

                Assert.False(grid.GetSelectedRows(out selected));
                inner.Selections.Ranges.Add(GridRangeInfo.Rows(2, 3));
                Assert.True(grid.GetSelectedRows(out selected));
                // A row range selected on the inner grid is returned as an int array of row
                // numbers.
                Assert.Equal(new[] { 2, 3 }, (int[])selected);
                grid.ClearSelection();
                Assert.False(grid.GetSelectedRows(out selected));

                grid.SetCurrentCell(90, 1, (int)GridSetCurrentCellOptions.ScrollInView);
                // Scroll tips are off, so the long jump to row 90 asks the host nothing.
                Assert.Empty(tips);
                grid.VerticalScrollTips = true;
                Assert.True(grid.FreezeRowRange(1, 3));
                grid.SetCurrentCell(2, 1, (int)GridSetCurrentCellOptions.ScrollInView);
                grid.SetCurrentCell(10, 1, (int)GridSetCurrentCellOptions.ScrollInView);
                // With tips on and rows 1 to 3 frozen, the move to frozen row 2 asks nothing. Only
                // the move to row 10 asks for a tip.
                Assert.Equal(new[] { 10 }, tips);

                int clicks = 0;
                grid.Click += () => clicks++;
                // OnClick is protected, so reflection is used to raise a click on the inner grid
                // as a user's click would, and it must reach the wrapper's Click event once.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inner, new object[] { EventArgs.Empty });
                Assert.Equal(1, clicks);
            }
        }
    }
}
