/*
 * Writes a value into a bound view-model property when a trigger fires. Target is bound two-way by
 * default, so assigning it in Invoke pushes the new value back through the binding. Value holds
 * text, and Invoke converts that text to the runtime type of Target's current value. Target must
 * therefore already hold a value of the wanted type before the action runs.
 */
namespace Dalneto.Utils.Behaviors
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Interactivity;

    /// <summary>
    /// Sets specific property in the view model
    /// </summary>
    public class SetViewModelPropertyAction : TriggerAction<UIElement>
    {
        #region Dependency Properties

        /// <summary>
        /// The target DependencyProperty
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register(
                "Target",
                typeof(object),
                typeof(SetViewModelPropertyAction),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The value DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(string),
                typeof(SetViewModelPropertyAction),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        //---------------------------------------------------------------------
        // Constructors
        //---------------------------------------------------------------------

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the SetViewModelPropertyAction class.
        /// </summary>
        public SetViewModelPropertyAction()
        {
        }
        #endregion

        //---------------------------------------------------------------------
        // Class Public Properties
        //---------------------------------------------------------------------

        #region Class Public Properties
        /// <summary>
        /// Gets or sets which target property this action will adjust
        /// </summary>
        public object Target
        {
            // Returned boxed; Invoke reads its runtime type to pick a parser.
            get { return this.GetValue(TargetProperty); }
            set { this.SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value to assign to the target property
        /// </summary>
        public string Value
        {
            // Raw text; it is only converted when Target is not a string.
            get { return (string)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
        #endregion

        //---------------------------------------------------------------------
        // Overriden Methods
        //---------------------------------------------------------------------

        #region Overriden Methods
        /// <summary>
        /// Invokes the action
        /// </summary>
        /// <param name="parameter">The object updated</param>
        protected override void Invoke(object parameter)
        {
            // A null current value carries no type to convert to, so nothing is written.
            if (this.Target == null)
            {
                return;
            }
            
            if (this.Target is string)
            {
                // String targets take Value as is, even when it is null or blank.
                this.Target = this.Value;
            }
            else if (!string.IsNullOrWhiteSpace(this.Value))
            {

                // Blank or whitespace Value leaves non-string targets unchanged; invalid text
                // makes the Parse calls throw.
                if (this.Target is int)
                {
                    // The invariant culture keeps parsing the same across UI cultures, so "42"
                    // becomes 42 and "1.5" uses a dot separator.
                    this.Target = int.Parse(this.Value, CultureInfo.InvariantCulture);
                }
                else if (this.Target is Int16)
                {
                    this.Target = Int16.Parse(this.Value, CultureInfo.InvariantCulture);
                }
                else if (this.Target is long)
                {
                    this.Target = long.Parse(this.Value, CultureInfo.InvariantCulture);
                }
                else if (this.Target is double)
                {
                    this.Target = double.Parse(this.Value, CultureInfo.InvariantCulture);
                }
                else if (this.Target is float)
                {
                    this.Target = float.Parse(this.Value, CultureInfo.InvariantCulture);
                }
                else if (this.Target is bool)
                {
                    // bool.Parse takes "True" or "false" in any letter case and throws on other
                    // text.
                    this.Target = bool.Parse(this.Value);
                }
                // The type is read after any numeric or bool assignment, so those results are not
                // parsed a second time here.
                Type type = this.Target.GetType();
                if (type.IsEnum)
                {
                    // Enum values are parsed by member name or by number against the target's own
                    // enum type. Targets of other types, such as decimal, stay unchanged.
                    this.Target = Enum.Parse(type, this.Value);
                }
            }
        }
        #endregion
    }
}
