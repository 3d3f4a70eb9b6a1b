/*
 * Implements an integer spinner in which the text box is the working copy of Value. Button clicks
 * and arrow keys change the text, and the text-changed handler parses it, clamps it to Minimum and
 * Maximum, and writes the result to Value. In the other direction, a new Value is clamped and
 * written into the text box, which runs the same handler. The arrow keys also drive the buttons'
 * pressed look through reflection.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Dalneto.Utils.Controls
{
  public partial class NumericUpDown : UserControl
  {
    public NumericUpDown()
    {
      InitializeComponent();

      // Writing the text runs NUDTextBox_TextChanged, which pushes the initial value, 0 by
      // default, back into Value.
      NUDTextBox.Text = Value.ToString();
    }


    public static readonly DependencyProperty MaximumProperty =
          DependencyProperty.Register("Maximum", typeof(int), typeof(NumericUpDown), new UIPropertyMetadata(Int32.MaxValue));

    public int Maximum
    {
      set
      {
        this.SetValue(MaximumProperty, value);
      }
      get
      {
        return (int) this.GetValue(MaximumProperty);
      }
    }

    public static readonly DependencyProperty MinimumProperty =
          DependencyProperty.Register("Minimum", typeof(int), typeof(NumericUpDown), new UIPropertyMetadata(0));

    public int Minimum
    {
      set
      {
        this.SetValue(MinimumProperty, value);
      }
      get
      {
        return (int) this.GetValue(MinimumProperty);
      }
    }

    /// <summary>
    /// Two-way by default so that a plain binding receives edits back; OnValuePropertyChanged
    /// mirrors every change into the text box.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown), 
                new FrameworkPropertyMetadata(0,FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,OnValuePropertyChanged));

    public int Value
    {
      set
      {
        this.SetCurrentValue(NumericUpDown.ValueProperty, value);
      }
      get
      {
        return (int) this.GetValue(NumericUpDown.ValueProperty);
      }
    }

    public static readonly DependencyProperty StepProperty =
          DependencyProperty.Register("StepValue", typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(5));

    public int StepValue
    {
      set
      {
        this.SetValue(StepProperty, value);
      }
      get
      {
        return (int) this.GetValue(NumericUpDown.StepProperty);
      }
    }




    private static void OnValuePropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
    {
      NumericUpDown NUD = d as NumericUpDown;
      // Clamping here only changes what is shown. For example, Value 150 with Maximum 100 puts
      // "100" in the box, and the text handler then sets Value to 100.
      int val = (int) e.NewValue;
      if(val > NUD.Maximum)
      {
        val = NUD.Maximum;
      }else if(val < NUD.Minimum)
      {
        val = NUD.Minimum;
      }
      NUD.NUDTextBox.Text = val.ToString();
    }

    private void NUDButtonUP_Click(object sender, RoutedEventArgs e)
    {
      int val;
      // Empty text counts as 0. The step is one, and the check keeps the result at most Maximum:
      // with Maximum 10, text "10" stays "10" and "9" becomes "10".
      if(NUDTextBox.Text != "")
      {
        val = Convert.ToInt32(NUDTextBox.Text);
      }else
      {
        val = 0;
      }
      if(val < this.Maximum)
      {
        NUDTextBox.Text = Convert.ToString(val + 1);
      }
    }

    private void NUDButtonDown_Click(object sender, RoutedEventArgs e)
    {
      int val;
      if(NUDTextBox.Text != "")
      {
        val = Convert.ToInt32(NUDTextBox.Text);
      }else
      {
        val = 0;
      }
      if(val > this.Minimum)
      {
        NUDTextBox.Text = Convert.ToString(val - 1);
      }
    }

    private void NUDTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if(e.Key == Key.Up)
      {
        NUDButtonUP.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // Button.IsPressed has no public setter, so its non-public one is called by reflection to
        // show the button pressed while the key is held; the key-up handler clears it.
        typeof(Button).GetMethod("set_IsPressed",BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(NUDButtonUP,new object[]{true});
      }if(e.Key == Key.Down)
      {
        NUDButtonDown.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        typeof(Button).GetMethod("set_IsPressed",BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(NUDButtonDown,new object[]{true});
      }
    }

    private void NUDTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
    {
      if(e.Key == Key.Up)
      {
        typeof(Button).GetMethod("set_IsPressed",BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(NUDButtonUP,new object[]{false});
      }
      if(e.Key == Key.Down)
      {
        typeof(Button).GetMethod("set_IsPressed",BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(NUDButtonDown,new object[]{false});
      }
    }

    private void NUDTextBox_TextChanged(object sender, TextChangedEventArgs e)
     {
      int res = 0;
      // Text that does not parse is replaced by the current Value and res stays 0. Empty text also
      // leaves res at 0, so it is clamped like the number 0.
      if(NUDTextBox.Text != "" && !Int32.TryParse(NUDTextBox.Text, out res))
      {
        NUDTextBox.Text = this.Value.ToString();
      }
      
      if(res > Maximum)
      {
        NUDTextBox.Text = this.Maximum.ToString();
      }
      if(res < Minimum)
      {
        NUDTextBox.Text = this.Minimum.ToString();
      }
      // Puts the caret at the end after any replacement, so typing continues after the digits.
      NUDTextBox.SelectionStart = NUDTextBox.Text.Length;
      Int32.TryParse(NUDTextBox.Text, out res);
      // SetCurrentValue, not SetValue, keeps any one-way binding on Value; two-way bindings
      // still get the update.
      SetCurrentValue(ValueProperty, res);
    }
    
  }
}
