/*
 * Runs the report program's copy command twice against temporary config and desktop folders set
 * through XDG variables. The first run, with no error files, expects the ErrorNoErrorInformations
 * message. The second, with three lasterr files in the app-data log folder, expects an empty error
 * and a Last.Err.zip on the desktop holding exactly those files. The finally block clears both
 * variables and deletes the root, so later tests get the default folders.
 */
extern alias report;
using System;
using System.IO;
using System.Linq;
using report::GarbeLia.Report.ViewModels;
using Resources = report::GarbeLia.Properties.Resources;
using Ionic.Zip;
using Xunit;

namespace GarbeLia.Tests.ReportProgram
{
    /// <summary>
    /// The report program's "save error information": its view model's copy command. Mono takes
    /// the app-data and desktop folders from XDG_CONFIG_HOME and XDG_DESKTOP_DIR.
    /// </summary>
    public class SaveErrorInformationTests
    {
        [Fact]
        public void CopyZipsTheLastErrorFilesOntoTheDesktopOrSaysThereAreNone()
        {
            var root = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N"));
            var appData = Path.Combine(root, "config");
            var desktop = Path.Combine(root, "desktop");
            Directory.CreateDirectory(desktop);
            // The variables are set before the view model exists, so any folder it resolves, at
            // construction or at copy time, lies under root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            try
            {
                var viewModel = new MainViewModel();
                viewModel.CopyCommand.Execute(null);
                // IsCompleted is true even when there is nothing to copy. Which outcome occurred
                // is told by Error.
                Assert.True(viewModel.IsCompleted);
                Assert.Equal(Resources.ErrorNoErrorInformations, viewModel.Error);

                // The log folder is the program's app-data directory name under the config root.
                var logDir = Path.Combine(appData, report::GarbeLia.AppInfo.GetAppDataDir());
                Directory.CreateDirectory(logDir);
                foreach (var name in new[] { "report-lasterr.dat", "main-lasterr.dat", "assembly-lasterr.dat" })
                    File.WriteAllText(Path.Combine(logDir, name), name);

                viewModel.CopyCommand.Execute(null);

                Assert.True(viewModel.IsCompleted);
                Assert.Equal(string.Empty, viewModel.Error);
                // Any Last.ErrorInformation folder must be gone from the desktop once the zip is
                // made.
                Assert.False(Directory.Exists(Path.Combine(desktop, "Last.ErrorInformation")));
                // Entry names are sorted before comparing, because the zip's entry order is not
                // part of the check.
                using (var zip = ZipFile.Read(Path.Combine(desktop, "Last.Err.zip")))
                    Assert.Equal(new[] { "assembly-lasterr.dat", "main-lasterr.dat", "report-lasterr.dat" },
                        zip.Entries.Select(e => e.FileName).OrderBy(n => n).ToArray());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
                Directory.Delete(root, true);
            }
        }
    }
}
