using System;
using System.Windows.Forms;

namespace SYTAREX.UI.Dialogs
{
    public static class ErrorMessage
    {
        /// <summary>
        /// Shows a modal error dialog with the exception's message and the address to report it to.
        /// </summary>
        public static void ShowException(Exception ex, string Message, string SupportEmail)
        {
            string text = (Message.Length > 0 ? Message + Environment.NewLine + Environment.NewLine : "")
                + ex.Message + Environment.NewLine + Environment.NewLine
                + "Please report this error to " + SupportEmail + ".";
            MessageBox.Show(text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
