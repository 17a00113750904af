/*
 * Implements IExport through the ET COM interop library, with the same call order and shared state
 * as the Excel backend. NewFile starts the application, NewSheet adds a workbook and keeps its
 * first worksheet, SetText writes into ranges named from column and row numbers, and CloseApp
 * drops all references. NewFile and NewSheet must run before ShowApp, SetText or AutoColumnWidth,
 * because those methods use the fields without checks.
 */
using System;
using ET;
using System.Reflection;

namespace FileInOut
{
    public class ExportToTableWPS_ET : IExport
    {
        ET.Application m_App;
        ET.Workbooks m_Workbooks;
        ET._Workbook m_Workbook;
        ET._Worksheet m_Worksheet;

        #region IExport 成员

        public bool NewFile()
        {
            // Returns true whenever it returns; a start-up failure comes out as an exception from
            // the constructor.
            m_App = new ET.ApplicationClass();
            m_Workbooks = m_App.Workbooks;
            return true;
        }
        public bool NewSheet()
        {
            // Type.Missing leaves the new workbook's layout to the application default; only
            // worksheet 1 is used afterwards.
            m_Workbook = m_Workbooks.Add(Type.Missing);

            m_Worksheet = (ET._Worksheet)m_Workbook.Worksheets[1];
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

            // Runs a collection right after the references are cleared, so the dropped COM
            // wrappers can be reclaimed sooner.
            GC.Collect();

            return true;
        }

        public void ShowApp(bool bShow)
        {
            m_App.Visible = bShow;
        }

        public bool SetText(object strText, int x1, int y1, int x2, int y2, bool bMerge)
        {
            // Cell names join a column name and a row number; x2, y2 is the bottom-right corner.
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            ET.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            // This backend passes true to Merge, where the Excel backend passes Type.Missing.
            if(bMerge)
                ra.Merge(true);

            // The assigned value is written into the whole range as given; a merged range takes it
            // as one cell.
            ra.Value2 = strText;

            return true;
        }
        public bool SetText(object[,] strTexts, int x1, int y1, int x2, int y2, bool bMerge)
        {
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            ET.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            if (bMerge)
                ra.Merge(true);

            // The array's rows and columns map to the range's rows and columns.
            ra.Value2 = strTexts;

            return true;
        }
        public bool SetText(string[] strTexts, int x1, int y1, int x2, int y2, bool bMerge)
        {
            string sName1 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x1), y1);
            string sName2 = string.Format("{0}{1}", ExportToComm.GetExcelColName(x2), y2);
            ET.Range ra = m_Worksheet.get_Range(sName1, sName2);
            if (ra == null)
                return false;

            if (bMerge)
                ra.Merge(true);

            // ExportSimple uses this overload for its ListView headers and rows, one row at a
            // time.
            ra.Value2 = strTexts;

            return true;
        }

        /// <summary>
        /// nColEnd is exclusive, so passing 1 and x2 + 1 fits columns 1 to x2.
        /// </summary>
        public void AutoColumnWidth(int nColStart, int nColEnd)
        {
            for (int i = nColStart; i < nColEnd; i++)
            {
                string sName = string.Format("{0}1", ExportToComm.GetExcelColName(i));
                ET.Range ra = m_Worksheet.get_Range(sName, sName);
                ra.EntireColumn.AutoFit();
            }
        }
        #endregion
    }
}
