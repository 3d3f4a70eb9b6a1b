/*
 * Fires its trigger actions when a comparison between two bindable operands holds. A change to
 * LeftOperand, RightOperand or Operator re-evaluates; the operand callbacks first mark their side
 * as set, so nothing fires until each operand has been assigned at least once. The result of
 * LeftOperand.CompareTo(RightOperand) is checked by sign against Operator. IntComparisonTrigger
 * gives a non-generic form for Int32 operands.
 */
using Microsoft.Expression.Interactivity.Core;

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;


namespace Dalneto.Utils.Behaviors
{
    ///<summary>
    /// Semantic representation of comparison operator 
    ///</summary>
    ///<seealso cref="ComparisonConditionType"/>
    [Obfuscation(Feature = "renaming")]
    public class ComparisonTrigger<T> : TriggerBase<UIElement> where T : IComparable
    {
        /// <summary>
        /// The change callback does not run for the default value, so an operand left unset never
        /// counts as initialised.
        /// </summary>
        public static readonly DependencyProperty LeftOperandProperty =
            DependencyProperty.Register("LeftOperand", typeof(T), typeof(ComparisonTrigger<T>),
            new UIPropertyMetadata(default(T), OnLeftOperandChanged));

        public static readonly DependencyProperty RightOperandProperty =
            DependencyProperty.Register("RightOperand", typeof(T), typeof(ComparisonTrigger<T>),
            new UIPropertyMetadata(default(T), OnRightOperandChanged));

        public static readonly DependencyProperty OperatorProperty =
            DependencyProperty.Register("Operator", typeof(ComparisonConditionType), typeof(ComparisonTrigger<T>),
            new UIPropertyMetadata(ComparisonConditionType.Equal, OnOperatorChanged));

        /// <summary>
        /// Set by the operand callbacks and never cleared, so once both are true every later change
        /// of any of the three properties re-evaluates.
        /// </summary>
        private bool _isInitLeftOperand = false;
        private bool _isInitRightOperand = false;

        public T LeftOperand
        {
            get { return (T)GetValue(LeftOperandProperty); }
            set { SetValue(LeftOperandProperty, value); }
        }

        public T RightOperand
        {
            get { return (T)GetValue(RightOperandProperty); }
            set { SetValue(RightOperandProperty, value); }
        }

        public ComparisonConditionType Operator
        {
            get { return (ComparisonConditionType)GetValue(OperatorProperty); }
            set { SetValue(OperatorProperty, value); }
        }

        private static void OnLeftOperandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComparisonTrigger<T>)d)._isInitLeftOperand = true;
            ((ComparisonTrigger<T>)d).OnPropertyChanged();
        }

        private static void OnRightOperandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComparisonTrigger<T>)d)._isInitRightOperand = true;
            ((ComparisonTrigger<T>)d).OnPropertyChanged();
        }

        /// <summary>
        /// An Operator change re-evaluates but does not count as initialising an operand.
        /// </summary>
        private static void OnOperatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComparisonTrigger<T>)d).OnPropertyChanged();
        }

        protected void OnPropertyChanged()
        {
            // Evaluation waits until both operands have been set and the left operand is
            // non-null.
            if (LeftOperand == null || !_isInitLeftOperand || !_isInitRightOperand)
            {
                return;
            }
            // Example with Int32: Left 3 and Right 5 give a negative result, so LessThan,
            // LessThanOrEqual and NotEqual fire and Equal does not.
            var result = LeftOperand.CompareTo(RightOperand);

            if ((Operator == ComparisonConditionType.Equal && result == 0)
                || (Operator == ComparisonConditionType.NotEqual && result != 0)
                || (Operator == ComparisonConditionType.LessThan && result < 0)
                || (Operator == ComparisonConditionType.LessThanOrEqual && result <= 0)
                || (Operator == ComparisonConditionType.GreaterThan && result > 0)
                || (Operator == ComparisonConditionType.GreaterThanOrEqual && result >= 0))
            {
                // No previous result is kept, so actions run on every qualifying change, even when
                // the condition already held.
                InvokeActions(null);
            }
        }
    }

    /// <summary>
    /// Closes the generic trigger over Int32 so the type has no type parameter.
    /// </summary>
    [Obfuscation(Feature = "renaming")]
    public class IntComparisonTrigger : ComparisonTrigger<Int32>
    {
    }
}
