/*
 * Fills a two-column grid and a list in memory and sends them through the exporters. It then reads
 * the results back from the first worksheet of the first application started in each spreadsheet
 * namespace. Those reads depend on the exports running first, since only the exports start the
 * applications.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FileInOut;
using Excel = Microsoft.Office.Interop.Excel;

namespace Example
{
    /// <summary>
    /// Exports a grid to the default spreadsheet and a list to WPS ET through ExportSimple, and the
    /// grid to an HTML file; then prints what each stand-in sheet holds and the file's path.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            DataGridView dv = new DataGridView { AllowUserToAddRows = false };
            dv.Columns.Add("name", "Name");
            dv.Columns.Add("qty", "Qty");
            dv.Rows.Add("Pen", 3);
            dv.Rows.Add("Ink", 5);
            // The null quantity shows how an empty cell is written, and "R&D" shows the ampersand
            // being encoded in the HTML file.
            dv.Rows.Add("R&D pad", null);

            ListView lv = new ListView();
            lv.Columns.Add("City");
            lv.Columns.Add("Sales");
            lv.Items.Add(new ListViewItem(new[] { "Oslo", "12" }));
            lv.Items.Add(new ListViewItem(new[] { "Rome", "30" }));

            ExportSimple.DataGridToExcel(dv, "Stock");
            ExportSimple.ListViewToExcel(ExportType.WPS_ET, lv, "Sales");
            string path = Path.Combine(Path.GetTempPath(), "stock.htm");
            ExportToHtml.ExportDataGridHtml(dv, path);

            // Started[0] is the first application started. Workbooks and Worksheets count from 1,
            // and the sheet indexer returns object, so the cast is needed.
            var excel = (Excel._Worksheet)Excel.ApplicationClass.Started[0].Workbooks[1].Worksheets[1];
            // Six rows: the title merged over rows 1 and 2, the headers in row 3 and the three
            // grid rows in rows 4 to 6.
            Print("Default spreadsheet (Excel stand-in)", name => excel.get_Range(name, name).Value2, 6);
            var wps = (ET._Worksheet)ET.ApplicationClass.Started[0].Workbooks[1].Worksheets[1];
            Print("WPS ET (stand-in)", name => wps.get_Range(name, name).Value2, 5);
            Console.WriteLine("HTML file: " + path);
        }

        static void Print(string sheet, Func<string, object> cell, int rows)
        {
            Console.WriteLine(sheet + ":");
            for (int r = 1; r <= rows; r++)
                Console.WriteLine("  " + string.Join(" | ", Enumerable.Range(1, 2).Select(c => cell(ExportToComm.GetExcelColName(c) + r))));
        }
    }
}
