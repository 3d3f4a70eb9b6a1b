/*
 * Writes an error and an info message through Trace, saves the report to a temp file, then
 * decrypts that file with AES and reads it as UTF-16 text to show that the error reached the
 * report and the info message did not.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Dalneto.Utils.Diagnostics;
using Xunit;

namespace GarbeLia.Tests.Utils
{
    public class DiagnosticsTests
    {
        [Fact]
        public void TraceErrorsReachTheReportThatSaveWritesEncrypted()
        {
            var path = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".dat");
            Trace.Init("tests", null);
            Trace.Error(7, "disk {0} is full", "C");
            Trace.Info(8, "not for the report");
            Dalneto.Utils.Diagnostics.Report.SetPath(path);
            Dalneto.Utils.Diagnostics.Report.Save();

            // The report file is AES-128 with the zero key and IV over UTF-16 text.
            string text;
            using (var aes = new AesManaged { Key = new byte[16], IV = new byte[16] })
            using (var cs = new CryptoStream(File.OpenRead(path), aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(cs, Encoding.Unicode))
                text = reader.ReadToEnd();
            File.Delete(path);

            // The error line holds its level and id as tab-separated fields, followed by the
            // message with {0} filled by C.
            Assert.Contains("Error\t7\t", text);
            Assert.Contains("disk C is full", text);
            Assert.DoesNotContain("not for the report", text);
        }
    }
}
