/*
 * Spreadsheet backend contract: callers open with NewFile then NewSheet, write ranges with
 * SetText, and finish with CloseSheet then CloseApp.
 */
namespace FileInOut
{
    public interface IExport
    {
        bool NewFile();

        bool NewSheet();

        bool CloseSheet();

        bool CloseApp();

        void ShowApp(bool bShow);
        /// <summary>
        /// 设定范围内的信息
        /// </summary>
        bool SetText(object strText, int x1, int y1, int x2, int y2, bool bMerge);
        /// <summary>
        /// Both implementations treat x as the column and y as the row of the top-left and
        /// bottom-right cells.
        /// </summary>
        bool SetText(object[,] strTexts, int x1, int y1, int x2, int y2, bool bMerge);
        bool SetText(string[] strTexts, int x1, int y1, int x2, int y2, bool bMerge);

        /// <summary>
        /// Set automatic column width.
        /// </summary>
        void AutoColumnWidth(int nColStart, int nColEnd);
    }
}
