/*
 * Tests the viewer's per-book and shared settings, its canvas size arithmetic and its change
 * notification. Settings reach storage through the static SettingStorageProvider.Factory, and the
 * canvas sizes read the static EnvironmentInfo.Dpi. Each test that changes one of these statics
 * resets it in a finally block so that later tests see the default state. The last test counts the
 * property names that PropertyChanged reports.
 */
using System.Collections.Generic;
using System.Windows;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.Models.BindingManager;
using GarbeLia.Core.Viewer.ViewModels;
using Xunit;
using FlowDirection = GarbeLia.Core.Ebook.Engine.FlowDirection;

namespace GarbeLia.Tests.Viewer
{
    /// <summary>
    /// The viewer's settings, canvas sizes and change notification. The binding managers and view models
    /// implement members typed with PresentationCore (ImageSource), so Mono cannot load them.
    /// </summary>
    public class ViewerModelsTests
    {
        /// <summary>Keeps each book's settings in memory, as a host's storage would keep them on disk.</summary>
        class Storage : ISettingStorage, ISettingStorageFactory
        {
            /// <summary>
            /// Holds each book's saved setting under the id last passed to Get, so different book
            /// names keep separate entries.
            /// </summary>
            public readonly Dictionary<string, ViewerSetting> Viewer = new Dictionary<string, ViewerSetting>();
            public CommonSetting Common;
            public ViewerSetting LastDefault;
            /// <summary>
            /// Get sets this id and LoadViewerSetting and SaveViewerSetting read it, so Get has to
            /// run before either of them. One instance serves every book.
            /// </summary>
            string _id;
            public ISettingStorage Get(string id) { _id = id; return this; }
            public ViewerSetting LoadViewerSetting(ViewerSetting defaultSetting)
            {
                // The default is recorded so a test can check that, when nothing is saved, the
                // manager keeps this very instance.
                LastDefault = defaultSetting;
                return Viewer.TryGetValue(_id, out var s) ? s : null;
            }
            public void SaveViewerSetting(ViewerSetting setting) { Viewer[_id] = setting; }
            public CommonSetting LoadCommonSetting() => Common;
            public void SaveCommonSetting(CommonSetting setting) { Common = setting; }
        }

        [Fact]
        public void SettingsFallBackToDefaultsWithoutStorage()
        {
            // With no factory the manager cannot load anything, so every value it exposes is a
            // built-in default.
            SettingStorageProvider.Factory = null;
            var manager = new SettingManager("book.epub");

            Assert.Equal(1.2, manager.ViewerSetting.FontScale);
            Assert.Equal((short)FlowDirection.TopToBottom, manager.ViewerSetting.TextDirection);
            Assert.True(manager.ViewerSetting.UseDefaultContentTextDirection);
            Assert.Equal(1, manager.ViewerSetting.LineSpacing);
            Assert.Equal(PageLayout.Spread, manager.CommonSetting.PageLayout);
            Assert.Equal(PageTransition.Slide, manager.CommonSetting.PageTransition);
            Assert.Equal(PageEffect.None, manager.CommonSetting.PageEffect);
            Assert.True(manager.CommonSetting.UseHWRendering);
            // The test passes only if saving with no factory completes without throwing.
            manager.Save();
        }

        [Fact]
        public void SettingsAreSavedPerBookAndLoadedBack()
        {
            var storage = new Storage();
            SettingStorageProvider.Factory = storage;
            try
            {
                var first = new SettingManager("a.book");
                first.Load();
                // Nothing is stored yet for a.book, so the load returns null and the manager keeps
                // the default object it offered.
                Assert.Same(storage.LastDefault, first.ViewerSetting);
                first.ViewerSetting.FontScale = 1.5;
                first.ViewerSetting.Margin = "Large";
                first.CommonSetting.PageLayout = PageLayout.Scroll;
                first.Save();

                // The save above stored the setting under "a.book", so a new manager with the same
                // name reads back 1.5, "Large" and Scroll.
                var again = new SettingManager("a.book");
                again.Load();
                Assert.Equal(1.5, again.ViewerSetting.FontScale);
                Assert.Equal("Large", again.ViewerSetting.Margin);
                Assert.Equal(PageLayout.Scroll, again.CommonSetting.PageLayout);

                // Another book starts from the defaults but shares the common setting.
                var other = new SettingManager("b.book");
                // Load is never called for b.book, yet it already shows the shared PageLayout that
                // was saved for a.book.
                Assert.Equal(1.2, other.ViewerSetting.FontScale);
                Assert.Equal(PageLayout.Scroll, other.CommonSetting.PageLayout);
            }
            finally
            {
                // This clears the factory so that later tests fall back to the defaults.
                SettingStorageProvider.Factory = null;
            }
        }

        [Fact]
        public void CanvasSizesFollowMagnificationAndDeviceScale()
        {
            var saved = EnvironmentInfo.Dpi;
            try
            {
                EnvironmentInfo.Dpi = new Dpi { Scale = 1.5 };
                // This shows the Dpi value is 96 times the scale: 96 × 1.5 gives 144.
                Assert.Equal(144, EnvironmentInfo.Dpi.Value);

                var spread = new SpreadPageCanvasSize(1001.7, 600.4, 1.5);
                // The requested size is magnified and then truncated: 1001.7 × 1.5 = 1502.55 gives
                // 1502, and 600.4 × 1.5 = 900.6 gives 900.
                Assert.Equal(new Size(1502, 900), spread.LogicalSize);
                // The physical size is the logical size times the device scale: 1502 × 1.5 = 2253
                // and 900 × 1.5 = 1350.
                Assert.Equal(new Size(2253, 1350), spread.PhysicalSize);
                // A spread page is half the width: 1502 / 2 = 751, and 2253 / 2 = 1126.5 is
                // truncated to 1126.
                Assert.Equal(new Size(751, 900), spread.LogicalPageSize);
                Assert.Equal(new Size(1126, 1350), spread.PhysicalPageSize);
                Assert.Equal(new Point(15, 30), spread.ToPhysical(new Point(10, 20)));

                var single = new SinglePageCanvasSize(800, 600, 1.0);
                // A single page takes the whole width, so 800 × 1.0 × 1.5 gives 1200.
                Assert.Equal(new Size(1200, 900), single.PhysicalPageSize);
            }
            finally
            {
                // This restores the saved Dpi, because the canvas sizes read this static value.
                EnvironmentInfo.Dpi = saved;
            }
        }

        class Counter : ViewModelBase
        {
            public int Count { get; set; }
            public string Name { get; set; }
            public void Raise() { RaisePropertyChanged(() => Count); RaisePropertyChanged(() => Name); }
            /// <summary>
            /// The lambda's body is an addition, not a member access, so no property name can be
            /// taken from it.
            /// </summary>
            public void RaiseBad() { RaisePropertyChanged(() => Count + 1); }
            public void Fail(string error) { Error = error; }
        }

        [Fact]
        public void ViewModelsNameTheChangedMemberOrRefuseOtherExpressions()
        {
            var vm = new Counter();
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.Raise();
            Assert.Equal(new[] { "Count", "Name" }, raised);
            Assert.Throws<System.NotSupportedException>(() => vm.RaiseBad());

            // A message that is only whitespace does not count as an error.
            vm.Fail("  ");
            Assert.False(vm.HasError);
            vm.Fail("cannot open");
            Assert.True(vm.HasError);
            // Setting Error raises Error and then HasError, so these are the two newest names in
            // the list.
            Assert.Equal(new[] { "Error", "HasError" }, raised.GetRange(raised.Count - 2, 2));
        }
    }
}
