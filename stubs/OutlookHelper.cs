// Stand-in for Outlook's new-mail window, a host program that can't run here. Instead of opening
// the window it writes the draft it would be handed (To, Subject, Body and the attached file) as a
// .eml message, named after the subject, in the temp folder.
using System;
using System.IO;
using System.Text;

namespace SYTAREX.Services
{
    public static class OutlookHelper
    {
        /// <summary>
        /// Writes the draft to &lt;temp&gt;/&lt;Subject&gt;.eml. A missing attachment file throws
        /// FileNotFoundException.
        /// </summary>
        public static void NewEMailWithAttachment(string To, string Subject, string Body, string Attachment)
        {
            if (string.IsNullOrEmpty(Attachment) || !File.Exists(Attachment))
                throw new FileNotFoundException("The attachment " + Attachment + " does not exist.", Attachment);

            string Boundary = "----=_Part_" + Guid.NewGuid().ToString("N");
            string Name = Path.GetFileName(Attachment);
            StringBuilder sb = new StringBuilder();
            sb.Append("X-Unsent: 1\r\n");
            sb.Append("To: " + To + "\r\n");
            sb.Append("Subject: " + Subject + "\r\n");
            sb.Append("MIME-Version: 1.0\r\n");
            sb.Append("Content-Type: multipart/mixed; boundary=\"" + Boundary + "\"\r\n\r\n");
            sb.Append("--" + Boundary + "\r\n");
            sb.Append("Content-Type: text/plain; charset=utf-8\r\n\r\n");
            sb.Append(Body + "\r\n");
            sb.Append("--" + Boundary + "\r\n");
            sb.Append("Content-Type: application/octet-stream; name=\"" + Name + "\"\r\n");
            sb.Append("Content-Transfer-Encoding: base64\r\n");
            sb.Append("Content-Disposition: attachment; filename=\"" + Name + "\"\r\n\r\n");
            sb.Append(Convert.ToBase64String(File.ReadAllBytes(Attachment), Base64FormattingOptions.InsertLineBreaks) + "\r\n");
            sb.Append("--" + Boundary + "--\r\n");

            string FileName = Subject;
            foreach (char c in Path.GetInvalidFileNameChars())
                FileName = FileName.Replace(c, '_');
            File.WriteAllText(Utility.FormatTempFileName(FileName + ".eml"), sb.ToString(), new UTF8Encoding(false));
        }
    }
}
