/*
 * Writes a DataGridView, one ListView or a list of titled ListViews into a new spreadsheet through
 * an IExport backend, which is picked by ExportType or by the static default. Each export has
 * three layers. An entry point builds the backend. A Safe wrapper catches any exception, shows it
 * with Error.DoError_Show and returns 0. A core method drives the backend: NewFile, NewSheet,
 * ShowApp, then one SetText per range, and finally CloseSheet and CloseApp; it returns 1 when the
 * file and sheet were opened. Rows go top-down: a merged two-row title, a header row, then one row
 * per item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dsk_Error;

namespace FileInOut
{
    /// <summary>
    /// Just a sample for easy use.
    /// </summary>
    public class ExportSimple
    {
        /// <summary>
        /// Backend used by every overload that takes no ExportType; it is only read in the shown
        /// code.
        /// </summary>
        static ExportType g_nExportType = ExportType.MS_Excel;

        public static IExport GetDefault()
        {
            return CreateIExport(g_nExportType);
        }

        /// <summary>
        /// Builds a new backend on each call; TYPE_COUNT and any unlisted value give null.
        /// </summary>
        public static IExport CreateIExport(ExportType type)
        {
            switch (type)
            {
                case ExportType.MS_Excel:
                    return new ExportToTable();
                case ExportType.WPS_ET:
                    return new ExportToTableWPS_ET();
                default:
                    return null;
            }
        }

        /// <summary>
        /// A grid with no columns returns 0 before any backend is created, so no application is
        /// started.
        /// </summary>
        public static int DataGridToExcel(DataGridView dv, string strTitle)
        {
            if (dv.Columns.Count == 0)
                return 0;

            return SafeDataGridToExcel(GetDefault(), dv, strTitle);
        }
        public static int DataGridToExcel(ExportType type, DataGridView dv, string strTitle)
        {
            if (dv.Columns.Count == 0)
                return 0;

            return SafeDataGridToExcel(CreateIExport(type), dv, strTitle);
        }
        /// <summary>
        /// If the core throws, its CloseSheet and CloseApp calls are skipped, the error is shown,
        /// and the result is 0.
        /// </summary>
        public static int SafeDataGridToExcel(IExport ett, DataGridView dv, string strTitle)
        {
            try
            {
                return DataGridToExcel(ett, dv, strTitle);
            }
            catch (Exception ex)
            {
                Error.DoError_Show(ex);
            }

            return 0;
        }
        /// <summary>
        /// Each row spans columns 1 to the column count.
        /// </summary>
        public static int DataGridToExcel(IExport ett, DataGridView dv, string strTitle)
        {
            // The layout starts at column 1, row 1, and spans columns 1 to x2.
            int nRet = 0;
            if (ett.NewFile() && ett.NewSheet())
            { 
                ett.ShowApp(true);

                // y is the next free row. With a title, rows 1-2 hold the merged title, headers go
                // on row 3 and data starts on row 4; with a null title, headers are on row 1 and
                // data starts on row 2.
                int y = 1;
                int x2 = dv.Columns.Count;
                if (strTitle != null)
                {
                    ett.SetText(strTitle, 1, y, x2, y + 1, true);
                    y += 2;
                }

                #region 写列名
                // One buffer is reused for the headers and every data row. As object[] it binds to
                // the SetText(object, ...) overload and fills the one-row range x2 cells wide.
                object[] strTexts = new object[x2];
                int i = 0;
                foreach (DataGridViewColumn c in dv.Columns)
                    strTexts[i++] = c.HeaderText;

                ett.SetText(strTexts, 1, y, x2, y, false);
                y++;
                #endregion

                #region 逐行写
                foreach (DataGridViewRow dr in dv.Rows)
                {
                    i = 0;
                    for (; i < x2; i++)
                    {
                        // A null cell is set to an empty string so the previous row's value does
                        // not stay in the reused buffer.
                        if (dr.Cells[i].Value != null)
                            strTexts[i] = dr.Cells[i].Value.ToString();
                        else
                            strTexts[i] = "";
                    }
                    // y++ is post-increment, so the row is written at y and then y moves to the
                    // next row.
                    ett.SetText(strTexts, 1, y, x2, y++, false);
                }
                #endregion
                nRet = 1;
            }

            // Runs even when NewFile or NewSheet fails; 0 is returned in that case.
            ett.CloseSheet();
            ett.CloseApp();

            return nRet;
        }

        public static int ListViewToExcel(ListView lv, string strTitle)
        {
            return SafeListViewToExcel(GetDefault(), lv, strTitle);
        }
        public static int ListViewToExcel(ExportType type, ListView lv, string strTitle)
        {
            return SafeListViewToExcel(CreateIExport(type), lv, strTitle);
        }
        public static int SafeListViewToExcel(IExport te, ListView lv, string strTitle)
        {
            try
            {
                return ListViewToExcel(te, lv, strTitle);
            }
            catch (Exception ex)
            {
                Error.DoError_Show(ex);
            }

            return 0;
        }
        public static int ListViewToExcel(IExport te, ListView lv, string strTitle)
        {
            int nRet = 0;
            if (te.NewFile() && te.NewSheet())
            {
                te.ShowApp(true);

                int x2 = lv.Columns.Count;
                // Here x is the row counter, not a column: the title takes rows 1-2, x becomes 3
                // for the header row (written at y + 2 = 3), then 4 for the first item.
                int x = 1;
                int y = 1;
                te.SetText(strTitle, x, y, x2, y + 1, true);
                x += 2;
                // A string[] buffer, so SetText binds to its string[] overload.
                string[] p_strTexts = new string[x2];
                for (int i = 0; i < x2; i++)
                {
                    p_strTexts[i] = lv.Columns[i].Text;
                }
                te.SetText(p_strTexts, 1, y + 2, x2, y + 2, false);
                x++;

                for (int i = 0; i < lv.Items.Count; i++)
                {
                    ListViewItem item = lv.Items[i];
                    // Every column is written: blank for a zero-width column or a missing sub-item.
                    for (int j = 0; j < x2; j++)
                    {
                        if (item.SubItems.Count > j && lv.Columns[j].Width > 0)
                            p_strTexts[j] = item.SubItems[j].Text;
                        else
                            p_strTexts[j] = "";
                    }
                    te.SetText(p_strTexts, 1, x, x2, x++, false);
                }
                nRet = 1;
            }

            te.CloseSheet();
            te.CloseApp();

            return nRet;
        }

        public static int ListViewsToExcel(List<ExportListViewPart> lvParts, string strTitle)
        {
            return SafeListViewsToExcel(GetDefault(), lvParts, strTitle);
        }
        public static int ListViewsToExcel(ExportType type, List<ExportListViewPart> lvParts, string strTitle)
        {
            return SafeListViewsToExcel(CreateIExport(type), lvParts, strTitle);
        }
        public static int SafeListViewsToExcel(IExport ett, List<ExportListViewPart> lvParts, string strTitle)
        {
            try
            {
                return ListViewsToExcel(ett, lvParts, strTitle);
            }
            catch (Exception ex)
            {
                Error.DoError_Show(ex);
            }

            return 0;
        }
        public static int ListViewsToExcel(IExport ett, List<ExportListViewPart> lvParts, string strTitle)
        {
            int nRet = 0;
            if (ett.NewFile() && ett.NewSheet())
            {
                ett.ShowApp(true);
                // y carries across parts, so each part's title starts on the row right after the
                // previous part's last item. For example, a part with 3 items starting at row 1
                // uses rows 1-6, and the next title starts on row 7.
                int y = 1;

                foreach (ExportListViewPart part in lvParts)
                {
                    // Each part's title is merged over that part's own column count.
                    int x2 = part.lv.Columns.Count;

                    ett.SetText(part.title, 1, y, x2, y + 1, true);
                    y += 2;

                    // A new buffer per part, because parts can have different column counts.
                    string[] p_strTexts = new string[x2];
                    for (int i = 0; i < x2; i++)
                    {
                        p_strTexts[i] = part.lv.Columns[i].Text;
                    }
                    ett.SetText(p_strTexts, 1, y, x2, y, false);
                    y++;

                    for (int i = 0; i < part.lv.Items.Count; i++)
                    {
                        ListViewItem item = part.lv.Items[i];
                        for (int j = 0; j < x2; j++)
                        {
                            if (item.SubItems.Count > j && part.lv.Columns[j].Width > 0)
                                p_strTexts[j] = item.SubItems[j].Text;
                            else
                                p_strTexts[j] = "";
                        }
                        ett.SetText(p_strTexts, 1, y, x2, y++, false);
                    }
                }
                nRet = 1;
            }

            // Runs even when NewFile or NewSheet fails; 0 is returned in that case.
            ett.CloseSheet();
            ett.CloseApp();

            return nRet;
        }
    }
}
