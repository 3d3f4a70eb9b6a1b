// Stand-in for Microsoft.Expression.Interactions (Blend SDK, not served): ei:ControlStoryboardAction
// as the CircularProgress views and GarbeLiaViewer use it: plays, stops, pauses or resumes
// Storyboard on the element the trigger is attached to, whose names the storyboard targets.
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace Microsoft.Expression.Interactivity.Media
{
    /// <summary>
    /// TogglePlayPause and SkipToFill, which the Blend SDK's ControlStoryboardOption also offers,
    /// are not defined here, so XAML that names them fails to load.
    /// </summary>
    public enum ControlStoryboardOption
    {
        Play,
        Stop,
        Pause,
        Resume,
    }

    public class ControlStoryboardAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty StoryboardProperty =
            DependencyProperty.Register("Storyboard", typeof(Storyboard), typeof(ControlStoryboardAction), new PropertyMetadata(null));

        public static readonly DependencyProperty ControlStoryboardOptionProperty =
            DependencyProperty.Register("ControlStoryboardOption", typeof(ControlStoryboardOption), typeof(ControlStoryboardAction),
                new PropertyMetadata(ControlStoryboardOption.Play));

        public Storyboard Storyboard
        {
            get { return (Storyboard)GetValue(StoryboardProperty); }
            set { SetValue(StoryboardProperty, value); }
        }

        public ControlStoryboardOption ControlStoryboardOption
        {
            get { return (ControlStoryboardOption)GetValue(ControlStoryboardOptionProperty); }
            set { SetValue(ControlStoryboardOptionProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var storyboard = Storyboard;
            var element = AssociatedObject as FrameworkElement;
            if (storyboard == null || element == null)
                return;
            switch (ControlStoryboardOption)
            {
                case ControlStoryboardOption.Play:
                    storyboard.Begin(element, true);
                    break;
                case ControlStoryboardOption.Stop:
                    storyboard.Stop(element);
                    break;
                case ControlStoryboardOption.Pause:
                    storyboard.Pause(element);
                    break;
                case ControlStoryboardOption.Resume:
                    storyboard.Resume(element);
                    break;
            }
        }
    }
}
