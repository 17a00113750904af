/*
 * Checks the spreadsheet exporters by reading back what each export left in the first sheet of the
 * newest application started in the Excel or ET namespace. A titled export is expected to merge
 * its title over rows 1 and 2, put headers in row 3 and start the data in row 4; with no title,
 * the headers move to row 1. IExport is also driven directly, and a failing IExport checks that
 * the exporters still close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FileInOut.Tests
{
    public class SpreadsheetTests : ModalTest
    {
        const ExportType Excel = ExportType.MS_Excel, Wps = ExportType.WPS_ET;

        /// <summary>
        /// The first sheet of the newest application that the stand-in of this type started.
        /// </summary>
        static dynamic Sheet(ExportType type)
        {
            // Started keeps every application that has not quit, including those from earlier
            // tests, so Last() picks the one the latest export started. The result is dynamic
            // because the two namespaces have unrelated types.
            return type == Wps ? ET.ApplicationClass.Started.Last().Workbooks[1].Worksheets[1]
                : Microsoft.Office.Interop.Excel.ApplicationClass.Started.Last().Workbooks[1].Worksheets[1];
        }

        /// <summary>
        /// Takes the column before the row: column 2, row 4 gives "B4".
        /// </summary>
        static dynamic Cell(ExportType type, int col, int row)
        {
            string name = ExportToComm.GetExcelColName(col) + row;
            return Sheet(type).get_Range(name, name);
        }

        static object[] Row(ExportType type, int row, int cols)
        {
            // Value2 reads the top-left cell of a one-cell range, and a cell inside a merged block
            // gives the block's value.
            return Enumerable.Range(1, cols).Select(c => (object)Cell(type, c, row).Value2).ToArray();
        }

        /// <summary>
        /// Asserts a title merged over two rows from the given row, across cols columns and no further.
        /// </summary>
        static void AssertTitle(ExportType type, string title, int row, int cols)
        {
            // Reading the bottom-right cell of the block proves the merge reaches down two rows
            // and across cols columns. The next two checks prove it stops there. For row 1 and two
            // columns, B2 holds "Stock", while C1 and A3 are not merged.
            Assert.Equal(title, Cell(type, cols, row + 1).Value2);
            Assert.True(Cell(type, cols, row + 1).MergeCells);
            Assert.False(Cell(type, cols + 1, row).MergeCells);
            Assert.False(Cell(type, 1, row + 2).MergeCells);
        }

        static DataGridView Grid()
        {
            // Without this, the grid's empty new-row line would be exported too.
            DataGridView dv = new DataGridView { AllowUserToAddRows = false };
            dv.Columns.Add("name", "Name");
            dv.Columns.Add("qty", "Qty");
            dv.Rows.Add("Pen", 3);
            // The null quantity is expected back as an empty string.
            dv.Rows.Add("Ink", null);
            return dv;
        }

        static void AssertGridSheet(ExportType type)
        {
            AssertTitle(type, "Stock", 1, 2);
            Assert.Equal(new object[] { "Name", "Qty" }, Row(type, 3, 2));
            // Numbers come back as their text, so 3 is read as "3".
            Assert.Equal(new object[] { "Pen", "3" }, Row(type, 4, 2));
            Assert.Equal(new object[] { "Ink", "" }, Row(type, 5, 2));
            // Row 6 stays empty, so nothing is written past the last grid row.
            Assert.Equal(new object[] { null, null }, Row(type, 6, 2));
        }

        static ListView List(params string[][] items)
        {
            ListView lv = new ListView();
            lv.Columns.Add("Name");
            lv.Columns.Add("Color");
            lv.Columns.Add("Qty");
            foreach (string[] item in items)
                lv.Items.Add(new ListViewItem(item));
            return lv;
        }

        [Fact]
        public void ColumnNumbersBecomeLetters()
        {
            Assert.Equal(new[] { "A", "Z", "AA", "AZ", "AAA" },
                new[] { 1, 26, 27, 52, 703 }.Select(ExportToComm.GetExcelColName));
        }

        [Fact]
        public void DataGridGoesToExcel()
        {
            // A return of 1 means the export succeeded.
            Assert.Equal(1, ExportSimple.DataGridToExcel(Grid(), "Stock"));
            AssertGridSheet(Excel);
            // The application is left visible for the user.
            Assert.True(Microsoft.Office.Interop.Excel.ApplicationClass.Started.Last().Visible);

            // A null title drops the two title rows, so the headers land in row 1.
            Assert.Equal(1, ExportSimple.DataGridToExcel(Grid(), null));
            Assert.Equal(new object[] { "Name", "Qty" }, Row(Excel, 1, 2));
            Assert.Equal(new object[] { "Pen", "3" }, Row(Excel, 2, 2));

            // An empty grid is expected to return 0 without starting another application.
            int started = Microsoft.Office.Interop.Excel.ApplicationClass.Started.Count;
            Assert.Equal(0, ExportSimple.DataGridToExcel(new DataGridView(), "Stock"));
            Assert.Equal(started, Microsoft.Office.Interop.Excel.ApplicationClass.Started.Count);
        }

        [Fact]
        public void DataGridGoesToWpsAndTypeCountShowsAnError()
        {
            Assert.Equal(1, ExportSimple.DataGridToExcel(Wps, Grid(), "Stock"));
            AssertGridSheet(Wps);

            bool shown = false;
            // The queued action answers the message box; TYPE_COUNT names no spreadsheet program,
            // so the export returns 0.
            Expect(box => { shown = true; box.Close(); });
            Assert.Equal(0, ExportSimple.DataGridToExcel(ExportType.TYPE_COUNT, Grid(), "Stock"));
            Assert.True(shown);
        }

        [Fact]
        public void ListViewGoesToExcelWithZeroWidthColumnBlank()
        {
            ListView lv = List(new[] { "Pen", "blue", "3" }, new[] { "Ink", "black", "5" });
            // A zero-width column keeps its header but its data cells are written as empty
            // strings.
            lv.Columns[1].Width = 0;
            Assert.Equal(1, ExportSimple.ListViewToExcel(lv, "Items"));

            AssertTitle(Excel, "Items", 1, 3);
            Assert.Equal(new object[] { "Name", "Color", "Qty" }, Row(Excel, 3, 3));
            Assert.Equal(new object[] { "Pen", "", "3" }, Row(Excel, 4, 3));
            Assert.Equal(new object[] { "Ink", "", "5" }, Row(Excel, 5, 3));
        }

        [Fact]
        public void ListViewsStackDownOneSheet()
        {
            ListView small = new ListView();
            small.Columns.Add("Year");
            small.Items.Add("2026");
            List<ExportListViewPart> parts = new List<ExportListViewPart>
            {
                new ExportListViewPart { lv = List(new[] { "Pen", "blue", "3" }), title = "Items" },
                new ExportListViewPart { lv = small, title = "Years" },
            };
            // Each part comes right below the last: Items fills rows 1 to 4, so Years takes title
            // rows 5 and 6, its header in row 7 and its item in row 8.
            Assert.Equal(1, ExportSimple.ListViewsToExcel(parts, "All"));

            AssertTitle(Excel, "Items", 1, 3);
            Assert.Equal(new object[] { "Name", "Color", "Qty" }, Row(Excel, 3, 3));
            Assert.Equal(new object[] { "Pen", "blue", "3" }, Row(Excel, 4, 3));
            AssertTitle(Excel, "Years", 5, 1);
            // Column B stays null, so a narrower part writes only its own columns.
            Assert.Equal(new object[] { "Year", null }, Row(Excel, 7, 2));
            Assert.Equal(new object[] { "2026", null }, Row(Excel, 8, 2));
        }

        [Fact]
        public void ListItemsWriteEveryColumnWhateverTheirSubItems()
        {
            // Ink has fewer subitems than there are columns and Cap has one more.
            ListView lv = List(new[] { "Pen", "blue", "3" }, new[] { "Ink" }, new[] { "Cap", "red", "1", "spare" });
            List<ExportListViewPart> parts = new List<ExportListViewPart> { new ExportListViewPart { lv = lv, title = "Items" } };
            // Each export starts a new application, so Sheet reads the one just written.
            foreach (Func<int> export in new Func<int>[] { () => ExportSimple.ListViewToExcel(Wps, lv, "Items"), () => ExportSimple.ListViewsToExcel(Wps, parts, "All") })
            {
                Assert.Equal(1, export());
                Assert.Equal(new object[] { "Pen", "blue", "3", null }, Row(Wps, 4, 4));
                // Missing subitems become empty strings.
                Assert.Equal(new object[] { "Ink", "", "", null }, Row(Wps, 5, 4));
                // The extra "spare" subitem is dropped, since only the three columns are written.
                Assert.Equal(new object[] { "Cap", "red", "1", null }, Row(Wps, 6, 4));
            }
        }

        [Theory]
        [InlineData(ExportType.MS_Excel)]
        [InlineData(ExportType.WPS_ET)]
        public void IExportWritesWhatItIsTold(ExportType type)
        {
            // Arguments are x1, y1, x2, y2, with x as the column and y as the row: ("Head", 1, 1,
            // 3, 1) covers A1 to C1.
            IExport export = ExportSimple.CreateIExport(type);
            Assert.True(export.NewFile());
            Assert.True(export.NewSheet());
            export.ShowApp(true);
            Assert.True(export.SetText("Head", 1, 1, 3, 1, true));
            Assert.True(export.SetText("x", 1, 2, 2, 2, false));
            Assert.True(export.SetText(new object[,] { { "a", "bb" }, { "ccc", "d" } }, 1, 3, 2, 4, false));
            Assert.True(export.SetText(new[] { "p", "q", "longest" }, 1, 5, 3, 5, false));
            // The merged "Head" is stored once at A1, so column 1 fits to 4 and column 2 fits to 2
            // from "bb". Column 3 keeps 8.43 even though C5 holds "longest".
            export.AutoColumnWidth(1, 3);
            Assert.True(export.CloseSheet());
            Assert.True(export.CloseApp());

            Assert.Equal(new object[] { "Head", "Head", "Head" }, Row(type, 1, 3));
            // Every cell of a merged block reports MergeCells.
            Assert.True(Cell(type, 3, 1).MergeCells);
            Assert.Equal(new object[] { "x", "x", null }, Row(type, 2, 3));
            Assert.False(Cell(type, 1, 2).MergeCells);
            Assert.Equal(new object[] { "a", "bb" }, Row(type, 3, 2));
            Assert.Equal(new object[] { "ccc", "d" }, Row(type, 4, 2));
            Assert.Equal(new object[] { "p", "q", "longest" }, Row(type, 5, 3));
            Assert.Equal(new double[] { 4, 2, 8.43 }, Enumerable.Range(1, 3).Select(c => (double)Cell(type, c, 1).ColumnWidth));

            // CloseApp quits an application that was never shown, as no user could close it.
            Func<int> running = () => type == Wps ? ET.ApplicationClass.Started.Count
                : Microsoft.Office.Interop.Excel.ApplicationClass.Started.Count;
            int shown = running();
            Assert.True(export.NewFile() && export.NewSheet() && export.CloseSheet() && export.CloseApp());
            // An equal count shows that CloseApp quit the unshown application and took it out of
            // Started.
            Assert.Equal(shown, running());
        }

        /// <summary>
        /// NewSheet fails and every writing member throws, so an exporter that goes on to write
        /// after the failure breaks the test. Closed counts the CloseSheet and CloseApp calls.
        /// </summary>
        class NoSheet : IExport
        {
            public int Closed;

            public bool NewFile() => true;
            public bool NewSheet() => false;
            public bool CloseSheet() => ++Closed > 0;
            public bool CloseApp() => ++Closed > 0;
            public void ShowApp(bool bShow) => throw new InvalidOperationException();
            public bool SetText(object strText, int x1, int y1, int x2, int y2, bool bMerge) => throw new InvalidOperationException();
            public bool SetText(object[,] strTexts, int x1, int y1, int x2, int y2, bool bMerge) => throw new InvalidOperationException();
            public bool SetText(string[] strTexts, int x1, int y1, int x2, int y2, bool bMerge) => throw new InvalidOperationException();
            public void AutoColumnWidth(int nColStart, int nColEnd) => throw new InvalidOperationException();
        }

        [Fact]
        public void FailedNewSheetReturnsZeroAndStillCloses()
        {
            NoSheet export = new NoSheet();
            Assert.Equal(0, ExportSimple.DataGridToExcel(export, Grid(), "Stock"));
            Assert.Equal(0, ExportSimple.ListViewToExcel(export, List(), "Items"));
            Assert.Equal(0, ExportSimple.ListViewsToExcel(export, new List<ExportListViewPart>(), "All"));
            // Six close calls in all are expected from the three exports, even though each of them
            // returned 0.
            Assert.Equal(6, export.Closed);
        }
    }
}
