/*
 * Declares a Button subclass that carries one image for each visual state (normal, hover, pressed,
 * disabled), plus stretch, content-placement and rotation flags, all as dependency properties. The
 * class holds no logic of its own. The static constructor points the default style key at this
 * type, so WPF looks for a theme style that targets ImageButton. That style's template reads these
 * properties and swaps the images as the button's state changes.
 */
using System.Windows;
using System.Windows.Media;

namespace Dalneto.Utils.Controls
{
  /// <summary>
  /// Each CLR property below only forwards to GetValue or SetValue, and that must stay so: XAML,
  /// styles and bindings set the dependency properties directly and never run the wrappers, so
  /// extra code placed in a setter would be skipped for them.
  /// </summary>
  public class ImageButton : System.Windows.Controls.Button
  {
    /// <summary>
    /// 通常画像リソース
    /// </summary>
    public static readonly DependencyProperty NormalProperty
      = DependencyProperty.Register("Normal", typeof(ImageSource), typeof(ImageButton), new UIPropertyMetadata());

    /// <summary>
    /// マウス上にある画像リソース
    /// </summary>
    public static readonly DependencyProperty MouseOverProperty
      = DependencyProperty.Register("MouseOver", typeof(ImageSource), typeof(ImageButton), new UIPropertyMetadata());

    /// <summary>
    /// 押された画像リソース
    /// </summary>
    public static readonly DependencyProperty PressedProperty
      = DependencyProperty.Register("Pressed", typeof(ImageSource), typeof(ImageButton), new UIPropertyMetadata());

    /// <summary>
    /// 使用禁止時の画像リソース
    /// </summary>
    public static readonly DependencyProperty DisabledProperty
      = DependencyProperty.Register("Disabled", typeof(ImageSource), typeof(ImageButton), new UIPropertyMetadata());

    /// <summary>
    /// 画像内での伸縮設定プロパティ
    /// </summary>
    public static readonly DependencyProperty StretchProperty
      = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(ImageButton), new UIPropertyMetadata(Stretch.Uniform));

    /// <summary>
    /// コンテンツを下部にくっつけるようにするか
    /// </summary>
    public static readonly DependencyProperty ContentToBottomProperty
           = DependencyProperty.Register("ContentToBottom", typeof(bool), typeof(ImageButton), new UIPropertyMetadata(false));

    /// <summary>
    /// 回転アニメーションを設定するプロパティ
    /// </summary>
    public static readonly DependencyProperty ImageRotateProperty
           = DependencyProperty.Register("ImageRotate", typeof(bool), typeof(ImageButton), new UIPropertyMetadata(false));

    /// <summary>
    /// 静的コンストラクタ
    /// </summary>
    static ImageButton()
    {
      // Without this override the control would keep Button's default style key and render as a
      // plain button that never uses the image properties.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
    }

    /// <summary>
    /// 通常画像リソース
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public ImageSource Normal
    {
      set
      {
        SetValue(NormalProperty, value);
      }
      get
      {
        return (ImageSource) GetValue(NormalProperty);
      }
    }
    /// <summary>
    /// マウス上にある画像リソース
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public ImageSource MouseOver
    {
      set
      {
        SetValue(MouseOverProperty, value);
      }
      get
      {
        return (ImageSource) GetValue(MouseOverProperty);
      }
    }
    /// <summary>
    /// 押された画像リソース
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public ImageSource Pressed
    {
      set
      {
        SetValue(PressedProperty, value);
      }
      get
      {
        return (ImageSource) GetValue(PressedProperty);
      }
    }
    /// <summary>
    /// 使用禁止時の画像リソース
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public ImageSource Disabled
    {
      set
      {
        SetValue(DisabledProperty, value);
      }
      get
      {
        return (ImageSource) GetValue(DisabledProperty);
      }
    }
    /// <summary>
    /// 画像内での伸縮設定プロパティ
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public Stretch Stretch
    {
      set
      {
        SetValue(StretchProperty, value);
      }
      get
      {
        return (Stretch) GetValue(StretchProperty);
      }
    }
    /// <summary>
    /// コンテンツを下部にくっつけるようにするか
    /// </summary>
    [System.ComponentModel.Category("Images")]
    public bool ContentToBottom
    {
      set
      {
        SetValue(ContentToBottomProperty, value);
      }
      get
      {
        return (bool) GetValue(ContentToBottomProperty);
      }
    }
    /// <summary>
    /// 回転アニメーションを設定するプロパティ
    /// </summary>
    public bool ImageRotate
    {
      set
      {
        SetValue(ImageRotateProperty, value);
      }
      get
      {
        return (bool) GetValue(ImageRotateProperty);
      }
    }
  }
}
