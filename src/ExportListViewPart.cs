/*
 * Pairs a ListView with the title ListViewsToExcel writes above it.
 */
using System.Windows.Forms;

namespace FileInOut
{
    public class ExportListViewPart
    {
        public ListView lv;
        public string title;
    }
}
