/*
 * Checks the environment checker's preset deploy by pointing a MainWindowViewModel at a per-test
 * temp folder and invoking its private deploy method through reflection. Each test first calls
 * NewViewModel, which sets the folder and seeds the active file, and only then calls Deploy.
 * Assertions compare whole file contents to see which copy landed where. The constructor creates
 * the folder and Dispose deletes it with its contents.
 */
extern alias envchecker;

using System;
using System.IO;
using System.Reflection;
using envchecker::GarbeLia.EnvChecker.ViewModels;
using Xunit;

namespace GarbeLia.Tests.Helpers
{
    /// <summary>
    /// The environment checker's deploy of a graphics preset, in a temp folder that stands for
    /// the exe's folder. Presets are copies of assemblies, as the deploy reads their file version
    /// information.
    /// </summary>
    public class EnvCheckerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "envchecker-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The two sources are different assemblies, so their bytes differ and a byte comparison
        /// tells the active copy from the preset copy.
        /// </summary>
        private readonly string active = typeof(MainWindowViewModel).Assembly.Location;
        private readonly string preset = typeof(FactAttribute).Assembly.Location;

        public EnvCheckerTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private string In(string name) { return Path.Combine(dir, name); }

        private MainWindowViewModel NewViewModel()
        {
            var viewModel = new MainWindowViewModel();
            // The private field name must match exactly, or GetField returns null and the call
            // throws; without this the deploy would work in the real exe folder.
            typeof(MainWindowViewModel).GetField("myFolderPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, dir);
            File.Copy(active, In("opengl1.5-default.ffp"));
            return viewModel;
        }

        private static void Deploy(MainWindowViewModel viewModel)
        {
            // Invoke wraps anything the method throws in TargetInvocationException, which is why
            // the missing-preset test unwraps InnerException.
            typeof(MainWindowViewModel).GetMethod("DoDeployAndSucceed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewModel, null);
        }

        [Fact]
        public void ExecuteCopiesTheDetectedPresetOverTheActiveFileAndKeepsCopiesOfIt()
        {
            var viewModel = NewViewModel();
            // A fresh view model selects OPENGL_UNDER15, so the deploy looks for the "under"
            // preset, which is copied in next.
            Assert.Equal(ManualOpenGLVer.OPENGL_UNDER15, viewModel.ManualOpenGLVer);
            File.Copy(preset, In("opengl1.5-under.ffp"));

            Deploy(viewModel);

            // After the deploy the active file holds the preset's bytes, while the temp and over
            // files keep the former active bytes.
            Assert.Equal(File.ReadAllBytes(preset), File.ReadAllBytes(In("opengl1.5-default.ffp")));
            Assert.Equal(File.ReadAllBytes(active), File.ReadAllBytes(In("opengl1.5-temp.ffp")));
            Assert.Equal(File.ReadAllBytes(active), File.ReadAllBytes(In("opengl1.5-over.ffp")));
            Assert.False(viewModel.ShowExecuteButton);
            Assert.Equal(string.Empty, viewModel.Error);
        }

        [Fact]
        public void ChoosingAPresetOnlySelectsItAndOffersTheExecuteButtonAgain()
        {
            var viewModel = NewViewModel();
            File.Copy(preset, In("opengl1.5-under.ffp"));
            Deploy(viewModel);

            // Choosing a radio button changes only the selection; the active file keeps the preset
            // deployed above.
            viewModel.Exec(Addattr.MAIN_MODE_SELECT_RadioBtn_OVER);

            Assert.Equal(ManualOpenGLVer.OPENGL_OVER15, viewModel.ManualOpenGLVer);
            Assert.Equal(File.ReadAllBytes(preset), File.ReadAllBytes(In("opengl1.5-default.ffp")));
            Assert.True(viewModel.ShowExecuteButton);
        }

        [Fact]
        public void AMissingPresetFailsWithItsNameAndLeavesTheActiveFile()
        {
            var viewModel = NewViewModel();

            var ex = Assert.Throws<TargetInvocationException>(() => Deploy(viewModel));

            // No preset was copied in, so the exception names the expected preset path, and the
            // active file and Execute button stay as they were.
            Assert.Equal(In("opengl1.5-under.ffp"), Assert.IsType<FileNotFoundException>(ex.InnerException).FileName);
            Assert.Equal(File.ReadAllBytes(active), File.ReadAllBytes(In("opengl1.5-default.ffp")));
            Assert.True(viewModel.ShowExecuteButton);
        }
    }
}
