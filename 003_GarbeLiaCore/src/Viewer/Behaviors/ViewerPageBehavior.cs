/*
 * Drives a page's overlay panels from dependency properties: a top and bottom app bar plus three
 * lists for bookmarks, table of contents and annotations. Once attached to a FrameworkElement, the
 * behavior listens to mouse moves and left-button releases. A move sets the app bar open only
 * while the pointer is inside the top or bottom band given by the two height properties, and a
 * release closes it unless it is pinned. Each open flag's change callback plays the matching open
 * or close storyboard, aimed at an optional container element. The pin state is mirrored in a
 * static field shared by every instance, which the open callback copies back before it decides, so
 * a pin keeps the bar open.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace GarbeLia.Core.Viewer.Behaviors
{
    /// <summary>
    /// Every Is...Opened flag drives its own pair of storyboards. Only the app bar flag is also
    /// written by the mouse handlers and by the pin callback.
    /// </summary>
    public class ViewerPageBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Shared by every instance. The opened callback copies it into IsAppBarPinned, and the pin
        /// callback stores a value set on the IsAppBarPinned property here, so the pin sticks.
        /// </summary>
        public static bool _isAppBarPinned = false;

        public ViewerPageBehavior()
        {
        }

        #region AppBar Properties

        [System.ComponentModel.Category("AppBar")]
        public bool IsAppBarPinned
        {
            get { return (bool)GetValue(IsAppBarPinnedProperty); }
            set { SetValue(IsAppBarPinnedProperty, value); }
        }
        /// <summary>
        /// Default false. The change callback runs only on a real change of value, so setting false
        /// while already false does nothing, and setting true stores the static and opens the bar.
        /// </summary>
        public static readonly DependencyProperty IsAppBarPinnedProperty =
            DependencyProperty.Register("IsAppBarPinned",
            typeof(bool),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(false, OnIsAppBarPinnedPropertyChanged));

        [System.ComponentModel.Category("AppBar")]
        public bool IsAppBarOpened
        {
            get { return (bool)GetValue(IsAppBarOpenedProperty); }
            set { SetValue(IsAppBarOpenedProperty, value); }
        }
        /// <summary>
        /// Defaults to true, but a default value raises no change callback, so no storyboard plays
        /// until the first real change. Mouse moves write this on every move, yet only a change of
        /// value reaches the callback.
        /// </summary>
        public static readonly DependencyProperty IsAppBarOpenedProperty =
            DependencyProperty.Register("IsAppBarOpened",
            typeof(bool),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(true, OnIsAppBarOpenedPropertyChanged));

        [System.ComponentModel.Category("AppBar")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard AppBarOpen
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(AppBarOpenProperty); }
            set { SetValue(AppBarOpenProperty, value); }
        }
        /// <summary>
        /// Either app bar storyboard may stay null; the callback then skips the animation while the
        /// flag still changes.
        /// </summary>
        public static readonly DependencyProperty AppBarOpenProperty =
            DependencyProperty.Register("AppBarOpen",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("AppBar")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard AppBarClose
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(AppBarCloseProperty); }
            set { SetValue(AppBarCloseProperty, value); }
        }
        public static readonly DependencyProperty AppBarCloseProperty =
            DependencyProperty.Register("AppBarClose",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("AppBar")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement AppBarStoryboardContainer
        {
            get { return (FrameworkElement)GetValue(AppBarStoryboardContainerProperty); }
            set { SetValue(AppBarStoryboardContainerProperty, value); }
        }
        /// <summary>
        /// Optional. When null the storyboard is begun with no target element; otherwise
        /// BeginStoryboard passes this element to Storyboard.Begin.
        /// </summary>
        public static readonly DependencyProperty AppBarStoryboardContainerProperty =
            DependencyProperty.Register("AppBarStoryboardContainer",
            typeof(FrameworkElement),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("AppBar")]
        public double TopAppBarHeight
        {
            get { return (double)GetValue(TopAppBarHeightProperty); }
            set { SetValue(TopAppBarHeightProperty, value); }
        }
        /// <summary>
        /// Height, in the element's own coordinates, of the top band that IsAppBarEntered treats as
        /// the app bar. The default of 0 leaves the band empty inside the element.
        /// </summary>
        public static readonly DependencyProperty TopAppBarHeightProperty =
            DependencyProperty.Register("TopAppBarHeight",
            typeof(double),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(0.0));

        [System.ComponentModel.Category("AppBar")]
        public double BottomAppBarHeight
        {
            get { return (double)GetValue(BottomAppBarHeightProperty); }
            set { SetValue(BottomAppBarHeightProperty, value); }
        }
        /// <summary>
        /// Measured up from the element's bottom edge: with an ActualHeight of 600 and 80 here, a
        /// pointer Y above 520 counts as inside the bar.
        /// </summary>
        public static readonly DependencyProperty BottomAppBarHeightProperty =
            DependencyProperty.Register("BottomAppBarHeight",
            typeof(double),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(0.0));

        #endregion

        #region Bookmark Properties

        [System.ComponentModel.Category("Bookmark")]
        public bool IsBookmarkListOpened
        {
            get { return (bool)GetValue(IsBookmarkListOpenedProperty); }
            set { SetValue(IsBookmarkListOpenedProperty, value); }
        }
        /// <summary>
        /// Follows the app bar flag's pattern without any pin: true plays BookmarkListOpen and
        /// false plays BookmarkListClose, each skipped when null. The default of true plays nothing
        /// until a change.
        /// </summary>
        public static readonly DependencyProperty IsBookmarkListOpenedProperty =
            DependencyProperty.Register("IsBookmarkListOpened",
            typeof(bool),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(true, OnIsBookmarkListOpenedPropertyChanged));

        [System.ComponentModel.Category("Bookmark")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard BookmarkListOpen
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(BookmarkListOpenProperty); }
            set { SetValue(BookmarkListOpenProperty, value); }
        }
        public static readonly DependencyProperty BookmarkListOpenProperty =
            DependencyProperty.Register("BookmarkListOpen",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("Bookmark")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard BookmarkListClose
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(BookmarkListCloseProperty); }
            set { SetValue(BookmarkListCloseProperty, value); }
        }
        public static readonly DependencyProperty BookmarkListCloseProperty =
            DependencyProperty.Register("BookmarkListClose",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("Bookmark")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement BookmarkStoryboardContainer
        {
            get { return (FrameworkElement)GetValue(BookmarkStoryboardContainerProperty); }
            set { SetValue(BookmarkStoryboardContainerProperty, value); }
        }
        public static readonly DependencyProperty BookmarkStoryboardContainerProperty =
            DependencyProperty.Register("BookmarkStoryboardContainer",
            typeof(FrameworkElement),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        #endregion

        #region TableOfContents Properties

        [System.ComponentModel.Category("TableOfContents")]
        public bool IsTableOfContentsListOpened
        {
            get { return (bool)GetValue(IsTableOfContentsListOpenedProperty); }
            set { SetValue(IsTableOfContentsListOpenedProperty, value); }
        }
        /// <summary>
        /// Same rules as the bookmark flag, using the table of contents storyboards and container.
        /// </summary>
        public static readonly DependencyProperty IsTableOfContentsListOpenedProperty =
            DependencyProperty.Register("IsTableOfContentsListOpened",
            typeof(bool),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(true, OnIsTableOfContentsListOpenedPropertyChanged));

        [System.ComponentModel.Category("TableOfContents")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard TableOfContentsListOpen
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(TableOfContentsListOpenProperty); }
            set { SetValue(TableOfContentsListOpenProperty, value); }
        }
        public static readonly DependencyProperty TableOfContentsListOpenProperty =
            DependencyProperty.Register("TableOfContentsListOpen",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("TableOfContents")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard TableOfContentsListClose
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(TableOfContentsListCloseProperty); }
            set { SetValue(TableOfContentsListCloseProperty, value); }
        }
        public static readonly DependencyProperty TableOfContentsListCloseProperty =
            DependencyProperty.Register("TableOfContentsListClose",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("TableOfContents")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement TableOfContentsStoryboardContainer
        {
            get { return (FrameworkElement)GetValue(TableOfContentsStoryboardContainerProperty); }
            set { SetValue(TableOfContentsStoryboardContainerProperty, value); }
        }
        public static readonly DependencyProperty TableOfContentsStoryboardContainerProperty =
            DependencyProperty.Register("TableOfContentsStoryboardContainer",
            typeof(FrameworkElement),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        #endregion

        #region Annotation Properties

        [System.ComponentModel.Category("Annotation")]
        public bool IsAnnotationListOpened
        {
            get { return (bool)GetValue(IsAnnotationListOpenedProperty); }
            set { SetValue(IsAnnotationListOpenedProperty, value); }
        }
        /// <summary>
        /// Same rules again, using the annotation storyboards and container.
        /// </summary>
        public static readonly DependencyProperty IsAnnotationListOpenedProperty =
            DependencyProperty.Register("IsAnnotationListOpened",
            typeof(bool),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(true, OnIsAnnotationListOpenedPropertyChanged));

        [System.ComponentModel.Category("Annotation")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard AnnotationListOpen
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(AnnotationListOpenProperty); }
            set { SetValue(AnnotationListOpenProperty, value); }
        }
        public static readonly DependencyProperty AnnotationListOpenProperty =
            DependencyProperty.Register("AnnotationListOpen",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("Annotation")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.Storyboard)]
        public System.Windows.Media.Animation.Storyboard AnnotationListClose
        {
            get { return (System.Windows.Media.Animation.Storyboard)GetValue(AnnotationListCloseProperty); }
            set { SetValue(AnnotationListCloseProperty, value); }
        }
        public static readonly DependencyProperty AnnotationListCloseProperty =
            DependencyProperty.Register("AnnotationListClose",
            typeof(System.Windows.Media.Animation.Storyboard),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        [System.ComponentModel.Category("Annotation")]
        [CustomPropertyValueEditor(CustomPropertyValueEditor.ElementBinding)]
        public FrameworkElement AnnotationStoryboardContainer
        {
            get { return (FrameworkElement)GetValue(AnnotationStoryboardContainerProperty); }
            set { SetValue(AnnotationStoryboardContainerProperty, value); }
        }
        public static readonly DependencyProperty AnnotationStoryboardContainerProperty =
            DependencyProperty.Register("AnnotationStoryboardContainer",
            typeof(FrameworkElement),
            typeof(ViewerPageBehavior),
            new UIPropertyMetadata(null));

        #endregion

        #region Behavior Events

        protected override void OnAttached()
        {
            base.OnAttached();

            // OnMouseLeftButtonUp takes MouseEventArgs, yet it binds to the button event's more
            // specific args through delegate contravariance.
            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
            AssociatedObject.MouseMove += OnMouseMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Unhooking mirrors OnAttached, so the element stops calling into this behavior once
            // it is removed.
            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            AssociatedObject.MouseMove -= OnMouseMove;
        }

        private void OnMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // A click anywhere on the element closes an unpinned open bar. When the bar is pinned
            // nothing happens here, and a close forced some other way would be reopened by the
            // opened callback.
            if (!IsAppBarPinned && IsAppBarOpened)
            {
                IsAppBarOpened = false;
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every move, so the bar follows the pointer: entering a band opens it and
            // leaving closes it. Writing the same value again raises no callback, so storyboards
            // start only when the pointer crosses a band edge. When pinned, a false written here
            // is turned back to true by the opened callback.
            IsAppBarOpened = IsAppBarEntered();
        }

        private bool IsAppBarEntered()
        {
            // Covers calls made while no element is attached; the bar then reads as not entered.
            if (AssociatedObject == null) return false;

            Point p = Mouse.GetPosition(AssociatedObject);
            // Y is relative to the element's top edge. Example with ActualHeight 600,
            // TopAppBarHeight 50 and BottomAppBarHeight 80: Y 30 is true (30 < 50), Y 300 is
            // false, and Y 530 is true (530 > 520). If the two bands overlap, every Y counts as
            // entered.
            return (p.Y < TopAppBarHeight || p.Y > AssociatedObject.ActualHeight - BottomAppBarHeight);
        }

        private static void OnIsAppBarPinnedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerPageBehavior viewerPageBehavior = (ViewerPageBehavior)d;

            // The static must be stored before IsAppBarOpened is touched. The opened callback
            // copies the static back into IsAppBarPinned, so writing it afterward would let the
            // old value undo the new pin.
            _isAppBarPinned = viewerPageBehavior.IsAppBarPinned;
            // Pinning opens the bar and unpinning closes it. If the bar already has that state, no
            // opened callback runs and no storyboard plays.
            viewerPageBehavior.IsAppBarOpened = viewerPageBehavior.IsAppBarPinned;
        }

        private static void OnIsAppBarOpenedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerPageBehavior viewerPageBehavior = (ViewerPageBehavior)d;

            // The shared static value overwrites the instance's pinned state on every open/close
            // change. It differs from the current pin only when it was set from outside (such as
            // AppBarIsVisibleAlways); then the pin callback runs first and forces IsAppBarOpened
            // to match the new pin. That nested change re-enters this method before the checks
            // below run.
            viewerPageBehavior.IsAppBarPinned = _isAppBarPinned;
            
            // Pinned branch: an open bar plays AppBarOpen, while a closed one is set back to true,
            // which re-enters this method and plays AppBarOpen there. Example: with the bar
            // pinned, the pointer leaves the band, OnMouseMove writes false, and this branch
            // writes true again.
            if(viewerPageBehavior.IsAppBarPinned)
            {
                if (viewerPageBehavior.IsAppBarOpened)
                {
                    if (viewerPageBehavior.AppBarOpen != null)
                        BeginStoryboard(viewerPageBehavior.AppBarOpen, viewerPageBehavior.AppBarStoryboardContainer);
                }
                else
                {
                    viewerPageBehavior.IsAppBarOpened = true;
                }
            }
            else
            {
                // Unpinned branch: plays the storyboard that matches the new state. A null
                // storyboard leaves the flag changed with no animation.
                if (viewerPageBehavior.IsAppBarOpened)
                {
                    if (viewerPageBehavior.AppBarOpen != null)
                        BeginStoryboard(viewerPageBehavior.AppBarOpen, viewerPageBehavior.AppBarStoryboardContainer);
                }
                else
                {
                    if (viewerPageBehavior.AppBarClose != null)
                        BeginStoryboard(viewerPageBehavior.AppBarClose, viewerPageBehavior.AppBarStoryboardContainer);
                }
            }
        }

        private static void OnIsBookmarkListOpenedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerPageBehavior viewerPageBehavior = (ViewerPageBehavior)d;

            // No pin and no shared state here: the flag alone picks the storyboard.
            if (viewerPageBehavior.IsBookmarkListOpened)
            {
                if (viewerPageBehavior.BookmarkListOpen != null)
                    BeginStoryboard(viewerPageBehavior.BookmarkListOpen, viewerPageBehavior.BookmarkStoryboardContainer);
            }
            else
            {
                if (viewerPageBehavior.BookmarkListClose != null)
                    BeginStoryboard(viewerPageBehavior.BookmarkListClose, viewerPageBehavior.BookmarkStoryboardContainer);
            }
        }

        private static void OnIsTableOfContentsListOpenedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerPageBehavior viewerPageBehavior = (ViewerPageBehavior)d;

            // Same choice as for bookmarks, made against the table of contents storyboards and
            // container.
            if (viewerPageBehavior.IsTableOfContentsListOpened)
            {
                if (viewerPageBehavior.TableOfContentsListOpen != null)
                    BeginStoryboard(viewerPageBehavior.TableOfContentsListOpen, viewerPageBehavior.TableOfContentsStoryboardContainer);
            }
            else
            {
                if (viewerPageBehavior.TableOfContentsListClose != null)
                    BeginStoryboard(viewerPageBehavior.TableOfContentsListClose, viewerPageBehavior.TableOfContentsStoryboardContainer);
            }
        }

        private static void OnIsAnnotationListOpenedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerPageBehavior viewerPageBehavior = (ViewerPageBehavior)d;

            // Same choice again, for the annotation list.
            if (viewerPageBehavior.IsAnnotationListOpened)
            {
                if (viewerPageBehavior.AnnotationListOpen != null)
                    BeginStoryboard(viewerPageBehavior.AnnotationListOpen, viewerPageBehavior.AnnotationStoryboardContainer);
            }
            else
            {
                if (viewerPageBehavior.AnnotationListClose != null)
                    BeginStoryboard(viewerPageBehavior.AnnotationListClose, viewerPageBehavior.AnnotationStoryboardContainer);
            }
        }

        /// <summary>
        /// Every caller checks the storyboard for null before calling; the container may still be
        /// null. With a container, Begin(container) applies the storyboard to that element so its
        /// target names resolve from it; without one, the parameterless Begin() is used instead.
        /// </summary>
        private static void BeginStoryboard(Storyboard storyboard, FrameworkElement container)
        {
            if(container == null)
            {
                storyboard.Begin();
            }
            else
            {
                storyboard.Begin(container);
            }
        }

        #endregion
    }
}
