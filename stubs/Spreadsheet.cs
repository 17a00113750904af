// Stand-in for the object models of Microsoft Excel (namespace Microsoft.Office.Interop.Excel) and
// WPS Spreadsheets (namespace ET), host programs that cannot run here (no Windows, no COM). This one
// file is built into each namespace (stubs/Excel, stubs/ET) with only the members that the exporters
// use. It keeps what it is told, so that what an export wrote can be read back; a build for Windows
// references the real interop assemblies instead.
using System;
using System.Collections.Generic;
using System.Linq;

#if ET
namespace ET
#else
namespace Microsoft.Office.Interop.Excel
#endif
{
    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167,
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool Visible { get; set; }

        public void Quit()
        {
            ApplicationClass.Started.Remove(this);
        }
    }

    /// <summary>
    /// Every application created stays in Started until it quits, as the started program stays open
    /// for the user.
    /// </summary>
    public class ApplicationClass : Application
    {
        public static readonly List<Application> Started = new List<Application>();

        public ApplicationClass()
        {
            Started.Add(this);
        }
    }

    public class Workbooks
    {
        readonly List<_Workbook> m_Books = new List<_Workbook>();

        /// <summary>
        /// A new workbook with a single worksheet, whatever the template.
        /// </summary>
        public _Workbook Add(object template)
        {
            _Workbook book = new _Workbook(m_Books);
            m_Books.Add(book);
            return book;
        }

        public _Workbook this[int index] => m_Books[index - 1];
    }

    public class _Workbook
    {
        readonly List<_Workbook> m_Books;

        internal _Workbook(List<_Workbook> books)
        {
            m_Books = books;
        }

        /// <summary>
        /// Takes the workbook out of its application; the stand-in saves nothing, whatever the arguments.
        /// </summary>
        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            m_Books.Remove(this);
        }

        public Sheets Worksheets { get; } = new Sheets();
    }

    public class Sheets
    {
        readonly List<_Worksheet> m_Sheets = new List<_Worksheet> { new _Worksheet() };

        public object this[int index] => m_Sheets[index - 1];
    }

    public class _Worksheet
    {
        internal readonly Dictionary<(int Row, int Col), object> Cells = new Dictionary<(int, int), object>();
        internal readonly List<Range> Merged = new List<Range>();
        internal readonly Dictionary<int, double> Widths = new Dictionary<int, double>();

        /// <summary>
        /// The block between two cell names such as "A1" and "C2", top-left first.
        /// </summary>
        public Range get_Range(object cell1, object cell2)
        {
            (int Row, int Col) a = Parse((string)cell1), b = Parse((string)cell2);
            return new Range(this, a.Row, a.Col, b.Row, b.Col);
        }

        static (int Row, int Col) Parse(string name)
        {
            int col = 0, i = 0;
            for (; i < name.Length && char.IsLetter(name[i]); i++)
                col = col * 26 + char.ToUpperInvariant(name[i]) - 'A' + 1;
            return (int.Parse(name.Substring(i)), col);
        }

        /// <summary>
        /// The cell that holds the value of (row, col): the top-left of a merged block it lies in.
        /// </summary>
        internal (int Row, int Col) Cell(int row, int col)
        {
            Range m = Merged.LastOrDefault(r => r.Contains(row, col));
            return m == null ? (row, col) : (m.Row1, m.Col1);
        }
    }

    public class Range
    {
        readonly _Worksheet m_Sheet;
        internal readonly int Row1, Col1, Row2, Col2;

        internal Range(_Worksheet sheet, int row1, int col1, int row2, int col2)
        {
            m_Sheet = sheet;
            Row1 = row1;
            Col1 = col1;
            Row2 = row2;
            Col2 = col2;
        }

        internal bool Contains(int row, int col) => row >= Row1 && row <= Row2 && col >= Col1 && col <= Col2;

        /// <summary>
        /// Makes the block one cell, whose value stands at its top-left cell.
        /// </summary>
        public void Merge(object across)
        {
            m_Sheet.Merged.Add(this);
        }

        /// <summary>
        /// Whether the top-left cell lies in a merged block.
        /// </summary>
        public bool MergeCells => m_Sheet.Merged.Any(m => m.Contains(Row1, Col1));

        /// <summary>
        /// Reads the top-left cell. A single value fills each cell; a one-dimensional array fills
        /// each row from its left, one element a column; a two-dimensional one fills cell [r, c]
        /// of the block from element [r, c].
        /// </summary>
        public object Value2
        {
            get
            {
                m_Sheet.Cells.TryGetValue(m_Sheet.Cell(Row1, Col1), out object value);
                return value;
            }
            set
            {
                Array a = value as Array;
                for (int r = Row1; r <= Row2; r++)
                    for (int c = Col1; c <= Col2; c++)
                        m_Sheet.Cells[m_Sheet.Cell(r, c)] = a == null ? value : Element(a, r - Row1, c - Col1);
            }
        }

        static object Element(Array a, int row, int col)
        {
            if (a.Rank == 1)
                return col < a.Length ? a.GetValue(a.GetLowerBound(0) + col) : null;
            if (row < a.GetLength(0) && col < a.GetLength(1))
                return a.GetValue(a.GetLowerBound(0) + row, a.GetLowerBound(1) + col);
            return null;
        }

        public Range EntireColumn => new Range(m_Sheet, 1, Col1, 1048576, Col2);

        /// <summary>
        /// Sets the width of each column of the block to its longest text, in characters.
        /// </summary>
        public void AutoFit()
        {
            for (int c = Col1; c <= Col2; c++)
                m_Sheet.Widths[c] = m_Sheet.Cells.Where(kv => kv.Key.Col == c && kv.Value != null)
                    .Select(kv => kv.Value.ToString().Length).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// The first column's width in characters; 8.43 until it is fitted.
        /// </summary>
        public double ColumnWidth => m_Sheet.Widths.TryGetValue(Col1, out double width) ? width : 8.43;
    }
}
