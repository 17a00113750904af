/*
 * Saves a DataGridView as an HTML table: one row of column headers, then one row per grid row,
 * with each value in its own cell. The dialog overload asks for a .htm path, writes the file, then
 * opens it with DskShell.ExecuteFile. Any failure while writing or opening is shown with
 * Error.DoError_Show.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using Dsk_Error;

namespace FileInOut
{
    public class ExportToHtml
    {
        public static void ExportDataGridHtml(DataGridView dv)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "htm files (*.htm)|*.htm";
            // Nothing is written or opened if the dialog is cancelled.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    ExportDataGridHtml(dv, sfd.FileName);
                    DSK_CON.DskShell.ExecuteFile(sfd.FileName);
                }
                catch (Exception ex)
                {
                    Error.DoError_Show(ex);
                }
            }
        }

        public static void ExportDataGridHtml(DataGridView dv, string path)
        {
            // Header and cell text are HTML-encoded; the writer is closed on every path.
            using (StreamWriter sw = new StreamWriter(path))
            {
                // columnCount bounds both the header loop and each row's cell loop, so every table
                // row has the same number of cells.
                int columnCount = dv.Columns.Count;
                //Write Head
                sw.Write(ExportConst.HtmlHeader);

                //write head 
                sw.WriteLine("<table>");
                sw.WriteLine("<tr>");
                for (int i = 0; i < columnCount; i++)
                {
                    sw.WriteLine("<td>");
                    sw.WriteLine(WebUtility.HtmlEncode(dv.Columns[i].HeaderText));
                    sw.WriteLine("</td>");
                }
                sw.WriteLine("</tr>");

                //write data
                int rows = dv.Rows.Count;
                for (int i = 0; i < rows; i++)
                {
                    sw.WriteLine("<tr>");
                    for (int j = 0; j < columnCount; j++)
                    {
                        sw.WriteLine("<td>");
                        // A null value leaves its cell empty and does not stop the row.
                        object o = dv.Rows[i].Cells[j].Value;
                        if (o != null)
                            sw.WriteLine(WebUtility.HtmlEncode(o.ToString()));
                        sw.WriteLine("</td>");
                    }
                    sw.WriteLine("</tr>");
                }

                //write foot
                sw.WriteLine("</tr>");
                sw.WriteLine("</table>");
            }
        }
    }
}
