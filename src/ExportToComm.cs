namespace FileInOut
{
    public class ExportToComm
    {
        /// <summary>
        /// 1-based column number to its letters: 1 A, 26 Z, 27 AA.
        /// </summary>
        public static string GetExcelColName(int nCol)
        {
            string sName = "";
            for (; nCol > 0; nCol /= 26)
            {
                nCol--;
                sName = (char)('A' + nCol % 26) + sName;
            }
            return sName;
        }
    }
}
