/*
 * Implements a text label that switches to an edit box on F2 or a left double-click, and back on
 * Enter, Escape or loss of focus. Entering edit mode through IsInEditMode saves Text in oldText.
 * _MyEditEnd then either restores that text or, if the text changed, raises TextChanged. A key
 * that ends the edit may also take focus from the box, so the lost-focus handler is deferred and
 * checks myEditEndCallFlg to avoid ending one edit twice.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Dalneto.Utils.Controls
{
  /// <summary>
  /// EditableTextBlock.xaml の相互作用ロジック
  /// </summary>
  public partial class EditableTextBlock : UserControl
  {
    public EditableTextBlock()
    {
      InitializeComponent();
      this.Focusable = true;
      this.FocusVisualStyle = null;
    }

    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock), new PropertyMetadata(""));

    public string Text
    {
      get
      {
        return (string) (GetValue(TextProperty));
      }
      set
      {
        SetValue(TextProperty, value);
      }
    }

    /// <summary>
    /// 編集可能かどうかを制御するプロパティ
    /// </summary>
    public static readonly DependencyProperty IsEditableProperty =
        DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(true));

    public bool IsEditable
    {
      get
      {
        return (bool) (GetValue(IsEditableProperty));
      }
      set
      {
        SetValue(IsEditableProperty, value);
      }
    }

    /// <summary>
    /// 編集モードかどうかを制御するプロパティ
    /// </summary>
    public static readonly DependencyProperty IsInEditModeProperty =
      DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

    /// <summary>
    /// Reads false whenever IsEditable is false, whatever is stored, and the setter ignores writes
    /// in that case. Only this wrapper saves oldText, so code or bindings that set
    /// IsInEditModeProperty directly leave a stale oldText for Escape to restore.
    /// </summary>
    public bool IsInEditMode
    {
      get
      {
        return IsEditable && (bool) (GetValue(IsInEditModeProperty));
      }
      set
      {
        if(this.IsEditable)
        {
          if(value)
          {
            oldText = this.Text;
          }
          SetValue(IsInEditModeProperty, value);
        }
      }
    }
    private string oldText;

    /// <summary>
    /// テキストのフォーマットを表現する文字列プロパティ
    /// </summary>
    public static readonly DependencyProperty TextFormatProperty =
            DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableTextBlock), new PropertyMetadata("{0}"));

    public string TextFormat
    {
      get
      {
        return (string) (GetValue(TextFormatProperty));
      }
      // An empty format is replaced by "{0}" so FormattedText still shows the plain text; this
      // check runs only through this setter, not for values set by a binding or style.
      set
      {
        if(value == "")
        {
          value = "{0}";
        }
        SetValue(TextFormatProperty, value);
      }
    }

    /// <summary>
    /// TextFormatプロパティの指定に従ったテキストを返す。
    /// </summary>
    public string FormattedText
    {
      // For example, TextFormat "[{0}]" with Text "abc" gives "[abc]".
      get
      {
        return string.Format(TextFormat, this.Text);
      }
    }

    /// <summary>
    /// テキストの折り返し方式を制御するプロパティ
    /// </summary>
    public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming),
                                        typeof(EditableTextBlock), new PropertyMetadata(TextTrimming.None));

    public TextTrimming TextTrimming
    {
      get
      {
        return (TextTrimming) (GetValue(TextTrimmingProperty));
      }
      set
      {
        SetValue(TextTrimmingProperty, value);
      }
    }

    /// <summary>
    /// 入力可能最大長を制御するプロパティ
    /// </summary>
    public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int),
                                        typeof(EditableTextBlock), new PropertyMetadata(0));

    public int MaxLength
    {
      get
      {
        return (int) (GetValue(MaxLengthProperty));
      }
      set
      {
        SetValue(MaxLengthProperty, value);
      }
    }

    // フォーカスを取得したとき
    private void TextBox_Loaded(object sender, RoutedEventArgs e)
    {
      // Runs each time the edit box loads, so editing starts with the box focused and all its text
      // selected for replacement.
      var tb = sender as TextBox;
      tb.Focus();
      tb.SelectAll();
    }

    private void _MyEditEnd(bool bRefrect = true)
    {
      // Leaving edit mode comes first, whether or not the text is kept. With bRefrect false the
      // saved text is put back and no event fires. Otherwise TextChanged fires only on a real
      // change: "a" edited to "b" raises it, but "a" left as "a" does not.
      this.IsInEditMode = false;

      if(false == bRefrect)
      {
        this.Text = oldText;
      }
      else if(false == this.Text.Equals(oldText))
      {
        if(TextChanged != null)
        {
          TextChanged(this, EventArgs.Empty);
        }
      }
    }

    // フォーカスを外したとき
    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      // Queued on the dispatcher so that, if the box loses focus while the Enter or Escape handler
      // is still running, the check below sees the flag that handler sets after calling
      // _MyEditEnd; the flag is then cleared instead of ending the edit again.
      this.Dispatcher.BeginInvoke(new Action(() =>
          {
            if(false == myEditEndCallFlg)
            {
              _MyEditEnd();
            }
            else
            {
              myEditEndCallFlg = false;
            }
          }));
    }



    /// 直近で呼んだか
    private bool myEditEndCallFlg = false;

    // キーを押したとき
    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
      if(e.Key == Key.Return)
      {
        _MyEditEnd();
        e.Handled = true;
        myEditEndCallFlg = true;
        return;
      }
      if(e.Key == Key.Escape)
      {
        _MyEditEnd(false);
        e.Handled = true;
        myEditEndCallFlg = true;
        return;
      }
      if(e.Key == Key.F2)
      {
        this.IsInEditMode = true;
        e.Handled = true;
      }
    }

    // ダブルクリック
    protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      if(e.ChangedButton == MouseButton.Left && false == this.IsInEditMode)
      {
        this.IsInEditMode = true;
      }
    }


    /// 編集が終了してテキストが変わったときに発生する
    public event EventHandler TextChanged;
  }
}
