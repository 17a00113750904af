using System;
using System.Windows.Forms;

namespace Dsk_Error
{
    public class Error
    {
        /// <summary>
        /// Shows the exception's message to the user and returns once the box is closed.
        /// </summary>
        public static void DoError_Show(Exception ex)
        {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
