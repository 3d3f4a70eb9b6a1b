/*
 * Sorts a CollectionViewSource when a trigger fires, and moves the target element into a visual
 * state that shows the sort direction. Actions with the same GroupName share state through two
 * static dictionaries. One holds the property and direction last applied for each group, so a
 * repeated invoke on the same property flips the direction. The other holds which element now
 * shows a sort state and the normal state to send it back to. Invoke picks the direction, replaces
 * the sort descriptions and stores the group's sort, then calls ChangeState to reset the group's
 * previous element before switching the target.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Dalneto.Utils.Behaviors
{
    /// <summary>
    /// Runs as an action of an Interactivity trigger; Target is the element whose visual states
    /// show the sort direction.
    /// </summary>
    public class CollectionViewSourceSortAction : TargetedTriggerAction<FrameworkElement>
    {
        /// <summary>
        /// Maps a GroupName to the property name and descending flag last applied for that group;
        /// being static, it is shared by every instance, so groups with equal names on different
        /// views share one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, KeyValuePair<string, bool>> _currentSort =
            new ConcurrentDictionary<string, KeyValuePair<string, bool>>();

        /// <summary>
        /// Maps a GroupName to the element now showing a sort state and the StateNormal name to
        /// return it to when another action of the group sorts; the entry keeps a reference to that
        /// element until removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, KeyValuePair<FrameworkElement, string>> _currentCol =
           new ConcurrentDictionary<string, KeyValuePair<FrameworkElement, string>>();

        /// <summary>
        /// Invoke does nothing while this is null.
        /// </summary>
        public static readonly DependencyProperty ListItemSourceProperty =
            DependencyProperty.Register("ListItemSource", 
            typeof(CollectionViewSource), 
            typeof(CollectionViewSourceSortAction), 
            new UIPropertyMetadata());

        /// <summary>
        /// Key into both static dictionaries; it defaults to the empty string, so every action that
        /// leaves it unset falls into one shared group.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.Register("GroupName", typeof(string), typeof(CollectionViewSourceSortAction), new UIPropertyMetadata(""));

        public static readonly DependencyProperty SortPropertyNameProperty =
            DependencyProperty.Register("SortPropertyName", typeof(string), typeof(CollectionViewSourceSortAction), new UIPropertyMetadata());

        /// <summary>
        /// When set, it forces the direction on every invoke; when null, the direction toggles on
        /// repeated invokes for the same property and otherwise falls back to IsDescDefault.
        /// </summary>
        public static readonly DependencyProperty IsDescProperty =
            DependencyProperty.Register("IsDesc", typeof(bool?),
            typeof(CollectionViewSourceSortAction),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsDescDefaultProperty =
            DependencyProperty.Register("IsDescDefault", typeof(bool), typeof(CollectionViewSourceSortAction), new UIPropertyMetadata(false));

        /// <summary>
        /// State the target returns to when another action of its group takes over; if it is blank,
        /// the target is never recorded for that reset.
        /// </summary>
        public static readonly DependencyProperty StateNormalProperty =
            DependencyProperty.Register("StateNormal", typeof(string),
            typeof(CollectionViewSourceSortAction),
            new UIPropertyMetadata());

        public static readonly DependencyProperty StateDescProperty =
            DependencyProperty.Register("StateDesc", typeof(string),
            typeof(CollectionViewSourceSortAction),
            new UIPropertyMetadata());

        public static readonly DependencyProperty StateAscProperty =
            DependencyProperty.Register("StateAsc", typeof(string),
            typeof(CollectionViewSourceSortAction),
            new UIPropertyMetadata());


        public CollectionViewSourceSortAction()
        {
        }

        public CollectionViewSource ListItemSource
        {
            get { return (CollectionViewSource)GetValue(ListItemSourceProperty); }
            set { SetValue(ListItemSourceProperty, value); }
        }

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        

        public string SortPropertyName
        {
            get { return (string)GetValue(SortPropertyNameProperty); }
            set { SetValue(SortPropertyNameProperty, value); }
        }

        public bool? IsDesc
        {
            get { return (bool?)GetValue(IsDescProperty); }
            set { SetValue(IsDescProperty, value); }
        }

        public bool IsDescDefault
        {
            get { return (bool)GetValue(IsDescDefaultProperty); }
            set { SetValue(IsDescDefaultProperty, value); }
        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.StateName)]
        public string StateNormal
        {
            get { return (string)GetValue(StateNormalProperty); }
            set { SetValue(StateNormalProperty, value); }
        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.StateName)]
        public string StateDesc
        {
            get { return (string)GetValue(StateDescProperty); }
            set { SetValue(StateDescProperty, value); }
        }

        [CustomPropertyValueEditor(CustomPropertyValueEditor.StateName)]
        public string StateAsc
        {
            get { return (string)GetValue(StateAscProperty); }
            set { SetValue(StateAscProperty, value); }
        }

        /// <summary>
        /// Example with IsDesc null and IsDescDefault false: a first invoke for "Name" finds no
        /// entry, sorts ascending and stores (Name, false); a second invoke finds (Name, false) and
        /// sorts descending; an invoke for "Date" in the same group sorts ascending, because the
        /// stored key differs.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (ListItemSource == null)
            {
                return;
            }

            if (SortPropertyName == null)
            {
                return;
            }

            // The lock makes the read, compute and write of a group's entry one step, which the
            // concurrent dictionary alone would not do; ChangeState also runs inside it.
            lock (_currentSort)
            {
                var isDesc = IsDesc ?? ((_currentSort.TryGetValue(GroupName, out var cs) && cs.Key == SortPropertyName) ? !cs.Value : IsDescDefault);

                // Clearing first leaves exactly one sort description, so a new property replaces
                // the old sort instead of becoming a secondary key.
                ListItemSource.SortDescriptions.Clear();
                ListItemSource.SortDescriptions.Add(new SortDescription(SortPropertyName, isDesc ? ListSortDirection.Descending : ListSortDirection.Ascending));

                // Stored even when IsDesc forced the direction, so a later action with IsDesc
                // unset toggles from this value.
                _currentSort[GroupName] = new KeyValuePair<string, bool>(SortPropertyName, isDesc);

                ChangeState(isDesc);
            }
        }

        /// <summary>
        /// Restores the group's recorded element to its normal state, moves the target into
        /// StateDesc or StateAsc, and records the target only if that move succeeded and
        /// StateNormal is set.
        /// </summary>
        private void ChangeState(bool isDesc)
        {
            // TryRemove drops the record whether or not a reset follows, so if the new transition
            // fails the group has no element to restore.
            if (_currentCol.TryRemove(GroupName, out var cc))
            {
                // The target itself is skipped, since it goes straight from one direction state to
                // the other.
                if (cc.Key != null && cc.Key != this.Target && !string.IsNullOrWhiteSpace(cc.Value))
                {
                    VisualStateManager.GoToState(cc.Key, cc.Value, true);
                }
            }

            string s = null;

            // 设置新状态
            if (isDesc)
            {
                s = StateDesc;
            }
            else
            {
                s = StateAsc;
            }

            if (!string.IsNullOrWhiteSpace(s))
            {
                // GoToState returns false when the state cannot be found; s is then cleared so
                // that the target is not recorded.
                if (this.Target == null || !VisualStateManager.GoToState(Target, s, true))
                {
                    s = null;
                }
            }

            if (this.Target != null && !string.IsNullOrWhiteSpace(s) && !string.IsNullOrWhiteSpace(StateNormal))
            {
                _currentCol[GroupName] = new KeyValuePair<FrameworkElement, string>(this.Target, StateNormal);
            }
        }
    }
}
