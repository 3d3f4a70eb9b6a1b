using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using ViewerSDK;

namespace ValviZo
{
    /// <summary>
    /// Graffiti editor state: the annotation being edited (null for a new graffiti) and its owner.
    /// </summary>
    public class GraffitiEditViewModel : ViewModelBase
    {
        private ViewerWindow.ViewerWindowViewModel vwvm;

        public Bookmark Annotation { get; private set; }

        private int editedGraffitiCount;

        private int savedGraffitiCount;

        /// <summary>
        /// Graffiti counts the engine reports: drawn in this session, and saved.
        /// </summary>
        public int EditedGraffitiCount
        {
            get { return editedGraffitiCount; }
            set
            {
                editedGraffitiCount = value;
                RaisePropertyChanged(() => EditedGraffitiCount);
            }
        }

        public int SavedGraffitiCount
        {
            get { return savedGraffitiCount; }
            set
            {
                savedGraffitiCount = value;
                RaisePropertyChanged(() => SavedGraffitiCount);
            }
        }

        public GraffitiEditViewModel(Bookmark annotation, ViewerWindow.ViewerWindowViewModel vwvm)
        {
            this.Annotation = annotation;
            this.vwvm = vwvm;
        }

        /// <summary>
        /// Ends graffiti mode in the engine and closes the editor.
        /// </summary>
        public void Close()
        {
            ViewerSdk.GraffitiMode(false);
            vwvm.HideGraffitiEditDialog();
        }
    }

    /// <summary>
    /// Graffiti message box; the viewer only checks whether one is open.
    /// </summary>
    public class GraffitiMessageBoxViewModel : ViewModelBase
    {
    }

    /// <summary>
    /// Read position part of the next-volume guide.
    /// </summary>
    public class BookGuideReadPositionViewModel : ViewModelBase
    {
    }
}
