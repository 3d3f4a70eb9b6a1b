/*
 * Lets the user reorder the items of an ItemsControl, including nested levels such as tree nodes,
 * by dragging them with the left mouse button. A press over an item container records the start
 * point. Once the pointer moves past the system drag distance, StartDrag wraps the container, its
 * owning ItemsControl and its depth in an ItemWithParent and runs a blocking WPF drag, with an
 * adorner following the pointer. OnPreviewDrop reads that ItemWithParent back, finds a target
 * container at the same depth or one level up, and moves the data item between ItemsSource lists.
 * Those lists must implement IList, since every move goes through RemoveAt, Insert or Add.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Input;
using Dalneto.Utils.Ducuments.Adorner;
using Dalneto.Utils.Controls.Utils;

namespace Dalneto.Utils.Behaviors
{
    public class ItemsDragAndDropBehavior : Behavior<ItemsControl>
    {
        public static readonly DependencyProperty DropSameLevelProperty =
            DependencyProperty.Register("DropSameLevel", typeof(bool), typeof(ItemsDragAndDropBehavior),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Checked by the mouse-down, mouse-move, touch and drop handlers, so setting it to false
        /// turns the behavior off without detaching it.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.Register("IsEnable", typeof(bool), typeof(ItemsDragAndDropBehavior),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Used only when a ContainerFromElement caller passes bCareFocusedOpt, which StartDrag
        /// does. A drag then starts only from an item container that has focus.
        /// </summary>
        public static readonly DependencyProperty CheckFocusedProperty =
            DependencyProperty.Register("CheckFocused", typeof(bool), typeof(ItemsDragAndDropBehavior),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Serves as both the drag payload and the lookup result. It holds the item container, the
        /// ItemsControl whose generator produced it, and its depth from the associated control,
        /// where 0 is a direct item.
        /// </summary>
        public class ItemWithParent
        {
            public ItemWithParent(ItemsControl parent, DependencyObject item, int level)
            {
                Parent = parent;
                Item = item;
                Level = level;
            }
            public ItemsControl Parent { get; set; }
            public DependencyObject Item { get; set; }
            public int Level { get; set; }
        }

        public ItemsDragAndDropBehavior()
        {
        }

        public bool DropSameLevel
        {
            get { return (bool)GetValue(DropSameLevelProperty); }
            set { SetValue(DropSameLevelProperty, value); }
        }

        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }

        public bool CheckFocused
        {
            get { return (bool)GetValue(CheckFocusedProperty); }
            set { SetValue(CheckFocusedProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The control becomes a drop target only for the span of its own DoDragDrop call in
            // StartDrag.
            AssociatedObject.AllowDrop = false;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.PreviewDrop += OnPreviewDrop;
            AssociatedObject.PreviewTouchDown += OnPreviewTouchDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.PreviewDrop -= OnPreviewDrop;
            AssociatedObject.PreviewTouchDown -= OnPreviewTouchDown;
        }

        /// <summary>
        /// Set when a left press lands on an item, and cleared on release or once a drag begins, so
        /// one press starts at most one drag.
        /// </summary>
        private bool _isStarted;
        /// <summary>
        /// Holds the press position relative to the window (GetPosition(null)), and later moves are
        /// measured in the same coordinates.
        /// </summary>
        private Point _startPos;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (!IsEnable) return;
            
            // HitTest rejects presses on keyboard-focused input elements and on scrollbar parts,
            // so typing in an editor or scrolling does not arm a drag.
            if (HitTest(sender as ItemsControl, e.OriginalSource as DependencyObject))
            {
                _startPos = e.GetPosition(null);
                _isStarted = true;
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _isStarted = false;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsEnable) return;

            if (!_isStarted) return;

            // A move with the button already released never starts a drag, even if _isStarted is
            // still set.
            if (e.LeftButton != MouseButtonState.Pressed) return;

            var depObj = e.OriginalSource as DependencyObject;

            if (HitTest(sender as ItemsControl, depObj))
            {
                Point curPos = e.GetPosition(null);
                // Starts the drag only once the pointer passes the system minimum drag distance on
                // either axis. With a threshold of 4, a move from (10,10) to (13,15) qualifies on
                // Y alone.
                if (Math.Abs(curPos.X - _startPos.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(curPos.Y - _startPos.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    StartDrag(depObj);
                    // DoDragDrop inside StartDrag returns only after the drop finishes, and
                    // clearing the flag then means the next drag needs a new press.
                    _isStarted = false;
                }
            }
        }

        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (!IsEnable) return;

            var depObj = e.OriginalSource as DependencyObject;
            var itemWithParent = ContainerFromElement(AssociatedObject, depObj, null);

            // Touch is captured only for items whose data context is an IDraggable with
            // UseTouchCapture set. Capture lasts until PreviewTouchUp, whose handler unsubscribes
            // itself and releases it.
            if (itemWithParent != null && IsDraggable(itemWithParent.Item) && UseTouchCapture(itemWithParent.Item))
            {
                (sender as FrameworkElement).CaptureTouch(e.TouchDevice);
                AssociatedObject.PreviewTouchUp += OnPreviewTouchUp;
            }
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            AssociatedObject.PreviewTouchUp -= OnPreviewTouchUp;
            (sender as FrameworkElement).ReleaseTouchCapture(e.TouchDevice);
        }

        private void StartDrag(DependencyObject source)
        {
            // Passing true applies the CheckFocused rule here, at drag start, and not when finding
            // the drop target.
            var itemWithParent = ContainerFromElement(AssociatedObject, source, null, true);
            if (itemWithParent == null)
            {
                return;
            }

            if (!IsDraggable(itemWithParent.Item))
            {
                return;
            }

            // Adds an adorner that takes the associated control, the dragged container and a fixed
            // 0.5 argument; OnDragOver moves it with the pointer.
            var adorner = new DragElementAdorner(AssociatedObject, itemWithParent.Item as UIElement, 0.5);
            var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            layer.Add(adorner);

            // DoDragDrop blocks and runs the drag-over and drop handlers, OnPreviewDrop included,
            // inside the call. That is why AllowDrop, the drag-over hook and the adorner are
            // undone right after it returns. The data object carries the ItemWithParent itself.
            AssociatedObject.AllowDrop = true;
            AssociatedObject.PreviewDragOver += OnDragOver;
            DragDrop.DoDragDrop(itemWithParent.Item, itemWithParent, DragDropEffects.Move);
            AssociatedObject.PreviewDragOver -= OnDragOver;
            AssociatedObject.AllowDrop = false;

            if (adorner != null)
            {
                layer.Remove(adorner);
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Moves the adorner only when exactly one DragElementAdorner is on this control's
            // layer, setting its X and Y to the pointer position relative to the control.
            var grid = (FrameworkElement)sender;
            var adorners = AdornerLayer.GetAdornerLayer(grid).GetAdorners(grid);
            if (adorners != null)
            {
                var adorner = from a in adorners
                              where a.GetType() == typeof(DragElementAdorner) select a;

                if (adorner.Count() == 1)
                {
                    var adornerDrag = (DragElementAdorner)adorner.First();
                    adornerDrag.X = e.GetPosition(grid).X;
                    adornerDrag.Y = e.GetPosition(grid).Y;
                }
            }
        }

        /// <summary>
        /// Runs during the DoDragDrop call in StartDrag. A drop is accepted on a container at the
        /// source's depth, which reorders, or one level up, which moves the item into that
        /// container's list. Any other target, an unknown index, or a drop on the item itself
        /// returns with no change.
        /// </summary>
        public virtual void OnPreviewDrop(object sender, DragEventArgs e)
        {
            if (!IsEnable) return;

            var itemWithParent1 = (ItemWithParent)e.Data.GetData(typeof(ItemWithParent));
            if (itemWithParent1 == null) return;

            if (!IsDraggable(itemWithParent1.Item))
            {
                return;
            }

            // Searching with the source's depth as a cap means the target is never deeper than the
            // source. For a level-2 source, a pointer over a level-3 child resolves to its level-2
            // ancestor.
            var itemWithParent2 = ContainerFromElement((ItemsControl)sender,
                e.OriginalSource as DependencyObject, itemWithParent1.Level);
            if (itemWithParent2 == null) return;

            if (itemWithParent2.Level != itemWithParent1.Level &&
                itemWithParent2.Level != itemWithParent1.Level - 1)
                return;

            // IndexFromContainer returns -1 for a container its generator did not create, and the
            // next check rejects that.
            int index2 = itemWithParent2.Parent.ItemContainerGenerator.IndexFromContainer(itemWithParent2.Item);
            int index1 = itemWithParent1.Parent.ItemContainerGenerator.IndexFromContainer(itemWithParent1.Item);

            if (index2 < 0 || index1 < 0 ||
                (itemWithParent2.Parent == itemWithParent1.Parent && index2 == index1))
                return;

            // The data item is read before removal so it can be reinserted. A parent-level target
            // must have an IList ItemsSource, and this is checked before anything is removed.
            var itemSource = (itemWithParent1.Parent.ItemsSource as System.Collections.IList)[index1];
            if (itemWithParent2.Level == itemWithParent1.Level - 1 &&
                !(itemWithParent2.Item is ItemsControl &&
                  ((ItemsControl)itemWithParent2.Item).ItemsSource is System.Collections.IList))
                return;
            (itemWithParent1.Parent.ItemsSource as System.Collections.IList).RemoveAt(index1);
            // Removal happens before insertion, so when both share a parent, index2 refers to the
            // shortened list. In [a,b,c,d,e,f,g], dragging c (index1 2) onto f (index2 5) gives
            // [a,b,d,e,f,c,g]. Dragging f onto c gives [a,b,f,c,d,e,g].
            if (itemWithParent2.Level == itemWithParent1.Level)
            {
                (itemWithParent2.Parent.ItemsSource as System.Collections.IList).Insert(index2, itemSource);
                return;
            }
            else if (itemWithParent2.Level == itemWithParent1.Level - 1)
            {
                // One level up, the item is appended to the end of the target container's own
                // list.
                var itemsControl = itemWithParent2.Item as ItemsControl;
                if (itemsControl != null)
                {
                    var list = itemsControl.ItemsSource as System.Collections.IList;
                    if (list != null)
                    {
                        list.Add(itemSource);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when element lies inside an item container of itemsControl and is neither a
        /// keyboard-focused input element nor part of a scrollbar; a null control or element gives
        /// false.
        /// </summary>
        private bool HitTest(ItemsControl itemsControl, DependencyObject element)
        {
            if (element as IInputElement != null && ((IInputElement)element).IsKeyboardFocused)
            {
                return false;
            }

            if (ElementsChecker.IsPartsOfScrollbar(element))
            {
                return false;
            }

            if (ElementsChecker.IsPartsOfScrollbarSpecialparts(element))
            {
                return false;
            }

            if (itemsControl != null && element != null && ItemsControl.ContainerFromElement(itemsControl, element) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the container holding element, then, while that container is itself an
        /// ItemsControl, looks for a deeper container holding element and counts the depth. It
        /// stops at a leaf, when no deeper container holds element, or when the depth reaches
        /// level; parent ends as the ItemsControl that generated the returned item. Example: for a
        /// pointer over a grandchild tree node's text with level null, it returns that node, its
        /// parent node and depth 2. With level 1, it returns the child node, the top node and depth
        /// 1. It returns null if no container holds element.
        /// </summary>
        public virtual ItemWithParent ContainerFromElement(ItemsControl itemsControl, DependencyObject element, int? level, bool bCareFocusedOpt = false)
        {
            var parent = itemsControl;
            var item = ItemsControl.ContainerFromElement(parent, element);
            if (item == null) return null;
            var lvl = 0;
            while (item is ItemsControl)
            {
                if (level != null && lvl >= level)
                {
                    break;
                }
                else
                {
                    var child = ItemsControl.ContainerFromElement(item as ItemsControl, element);
                    if (child == null) break;
                    parent = item as ItemsControl;
                    item = child;
                    lvl++;
                }
            }
            // With bCareFocusedOpt and CheckFocused both true, a UIElement container that lacks
            // focus yields null.
            if (bCareFocusedOpt && CheckFocused && item is UIElement && !((UIElement)item).IsFocused)
            {
                return null;
            }
            return new ItemWithParent(parent, item, lvl);
        }

        /// <summary>
        /// Returns false for null and for scrollbar parts, and true for anything else. The
        /// exception is a data context implementing IDraggable, where that object's IsDraggable
        /// decides.
        /// </summary>
        public bool IsDraggable(DependencyObject element)
        {
            if (element == null) return false;

            if (ElementsChecker.IsPartsOfScrollbar(element))
            {
                return false;
            }

            if (ElementsChecker.IsPartsOfScrollbarSpecialparts(element))
            {
                return false;
            }

            var frameworkElement = element as FrameworkElement;

            if (frameworkElement == null) return true;

            var draggable = frameworkElement.DataContext as IDraggable;

            if (draggable == null) return true;

            return draggable.IsDraggable;
        }

        /// <summary>
        /// Unlike IsDraggable, this defaults to false: touch capture is used only when the data
        /// context is an IDraggable with UseTouchCapture set.
        /// </summary>
        private bool UseTouchCapture(DependencyObject element)
        {
            if (element == null) return false;

            var frameworkElement = element as FrameworkElement;

            if (frameworkElement == null) return false;

            var draggable = frameworkElement.DataContext as IDraggable;

            if (draggable == null) return false;

            return draggable.UseTouchCapture;
        }
    }
}
