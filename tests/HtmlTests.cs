/*
 * Checks HTML export of a grid in three ways: the text written to a given path, the state of the
 * file handle after a failed write, and the overload with no path. That overload asks for a path
 * in a save dialog, opens the saved file and reports failures in a message box. ModalTest answers
 * each dialog and box in turn.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FileInOut.Tests
{
    public class HtmlTests : ModalTest
    {
        /// <summary>
        /// ToString throws, so writing this cell fails after the file is already open.
        /// </summary>
        class Unprintable
        {
            public override string ToString() => throw new InvalidOperationException("unprintable");
        }

        /// <summary>
        /// The "R&amp;D" header checks how an ampersand is encoded.
        /// </summary>
        static DataGridView Grid(object name, object dept)
        {
            DataGridView dv = new DataGridView { AllowUserToAddRows = false };
            dv.Columns.Add("name", "Name");
            dv.Columns.Add("dept", "R&D");
            dv.Rows.Add(name, dept);
            return dv;
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Types the path into the save dialog's file name box and presses Save.
        /// </summary>
        static void Save(Form dialog, string path)
        {
            // The file name box is taken to be the first editable drop-down combo box whose text
            // is still empty.
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.Text == "").Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        [Fact]
        public void DataGridGoesToHtmlEncoded()
        {
            string path = Path.Combine(NewFolder(), "grid.htm");
            ExportToHtml.ExportDataGridHtml(Grid("<5", null), path);

            // Each tag and each text sits on its own line, the null cell leaves nothing between
            // its tags, and the file ends with a line break.
            Assert.Equal(ExportConst.HtmlHeader + string.Join(Environment.NewLine, "<table>",
                "<tr>", "<td>", "Name", "</td>", "<td>", "R&amp;D", "</td>", "</tr>",
                "<tr>", "<td>", "&lt;5", "</td>", "<td>", "</td>", "</tr>", "</tr>", "</table>", ""), File.ReadAllText(path));
        }

        [Fact]
        public void WriterIsClosedWhenWritingFails()
        {
            string path = Path.Combine(NewFolder(), "grid.htm");
            Assert.Throws<InvalidOperationException>(() => ExportToHtml.ExportDataGridHtml(Grid("Pen", new Unprintable()), path));
            // Opening with FileShare.None succeeds only if no handle to the file is still open,
            // which shows the writer was closed despite the exception.
            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void SaveDialogWritesAndOpensOnOkOnly()
        {
            // A recording xdg-open first on PATH stands for the desktop's opener.
            string folder = NewFolder(), opened = Path.Combine(folder, "opened"), path = Path.Combine(folder, "grid.htm");
            // The script appends the path it is given to the file "opened", one line per call.
            File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(folder, "xdg-open") + "\"").WaitForExit();
            string searchPath = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + searchPath);
            try
            {
                // This dialog is closed without saving, so this export must write nothing and open
                // nothing.
                Expect(dialog => dialog.Close());
                ExportToHtml.ExportDataGridHtml(Grid("Pen", null));
                Expect(dialog => Save(dialog, path));
                ExportToHtml.ExportDataGridHtml(Grid("Pen", null));

                Assert.Contains("<td>" + Environment.NewLine + "Pen", File.ReadAllText(path));
                // The opener runs as a separate process, so the test polls up to 100 times, 100 ms
                // apart.
                for (int i = 0; i < 100 && !File.Exists(opened); i++)
                    Thread.Sleep(100);
                // A single line proves that the cancelled export opened nothing.
                Assert.Equal(path + "\n", File.ReadAllText(opened));

                bool shown = false;
                Expect(dialog => Save(dialog, Path.Combine(folder, "bad.htm")));
                Expect(box => { shown = true; box.Close(); });
                // Writing fails on the Unprintable cell, and the export must show a message box
                // instead of throwing out of the test.
                ExportToHtml.ExportDataGridHtml(Grid("Pen", new Unprintable()));
                Assert.True(shown);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", searchPath);
            }
        }
    }
}
