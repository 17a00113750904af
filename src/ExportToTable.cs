/*
 * Implements IExport by driving Microsoft Excel through COM interop. NewFile starts an Excel
 * instance, NewSheet adds a workbook and keeps its first worksheet, and SetText writes values into
 * a rectangular range named from column and row numbers. The four fields hold the live COM objects
 * between calls, so NewFile and NewSheet must run before ShowApp, SetText or AutoColumnWidth.
 * CloseApp drops every reference and forces a collection.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Reflection;

namespace FileInOut
{
    public class ExportToTable : IExport
    {
        Microsoft.Office.Interop.Excel.Application m_App;
        Microsoft.Office.Interop.Excel.Workbooks m_Workbooks;
        Microsoft.Office.Interop.Excel._Workbook m_Workbook;
        Microsoft.Office.Interop.Excel._Worksheet m_Worksheet;

        #region IExport 成员

        public bool NewFile()
        {
            // Returns true whenever it returns; a failure to start Excel comes out as an exception
            // from the constructor.
            m_App = new Microsoft.Office.Interop.Excel.ApplicationClass();
            m_Workbooks = m_App.Workbooks;
            return true;
        }
        public bool NewSheet()
        {
            // xlWBATWorksheet creates a workbook with a single worksheet; Worksheets is 1-based,
            // so index 1 is that sheet.
            m_Workbook = m_Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            m_Worksheet = (Microsoft.Office.Interop.Excel._Worksheet)m_Workbook.Worksheets[1];
            if (m_Worksheet == null)
                return false;
            return true;
        }
        /// <summary>
        /// Only drops the sheet reference; the workbook stays open until CloseApp.
        /// </summary>
        public bool CloseSheet()
        {
            m_Worksheet = null;

            return true;
        }
        public bool CloseApp()
        {
            // An application that was never shown is closed here with its workbook unsaved, as no
            // user could close it; a shown one stays open for the user.
            if (m_App != null && !m_App.Visible)
            {
                if (m_Workbook != null)
                    m_Workbook.Close(false, Type.Missing, Type.Missing);
                m_App.Quit();
            }
            m_Workbook = null;
            m_Workbooks = null;
            m_App = null;

            // Runs a collection right after the fields are cleared, so the COM wrappers just
            // dropped can be reclaimed sooner.
            GC.Collect();

            return true;
        }

        public void ShowApp(bool bShow)
        {
            m_App.Visible = bShow;
        }

        public bool SetText(object strText, int x1, int y1, int x2, int y2, bool bMerge)
        {
            // Each corner is a column name followed by a row number. For example, x1=1, y1=3,
            // x2=4, y2=3 gives one row spanning columns 1 to 4 of row 3.
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            Microsoft.Office.Interop.Excel.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            // Merging first turns the range into one cell, so a single value such as a title fills
            // it.
            if (bMerge)
                ra.Merge(Type.Missing);

            // A single value goes into every cell of the range; a one-dimensional array fills a
            // one-row range from left to right.
            ra.Value2 = strText;

            return true;
        }
        public bool SetText(object[,] strTexts, int x1, int y1, int x2, int y2, bool bMerge)
        {
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            Microsoft.Office.Interop.Excel.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            if (bMerge)
                ra.Merge(Type.Missing);

            // The array's first index maps to the range's rows and its second index to its
            // columns.
            ra.Value2 = strTexts;

            return true;
        }
        public bool SetText(string[] strTexts, int x1, int y1, int x2, int y2, bool bMerge)
        {
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            Microsoft.Office.Interop.Excel.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            if (bMerge)
                ra.Merge(Type.Missing);

            ra.Value2 = strTexts;

            return true;
        }

        /// <summary>
        /// nColEnd is exclusive: columns nColStart to nColEnd - 1 are fitted through the cell in
        /// row 1 of each column.
        /// </summary>
        public void AutoColumnWidth(int nColStart, int nColEnd)
        {
            for (int i = nColStart; i < nColEnd; i++)
            {
                string sName = string.Format("{0}1", ExportToComm.GetExcelColName(i));
                Microsoft.Office.Interop.Excel.Range ra = m_Worksheet.get_Range(sName, sName);
                ra.EntireColumn.AutoFit();
            }
        }
        #endregion
    }
}
