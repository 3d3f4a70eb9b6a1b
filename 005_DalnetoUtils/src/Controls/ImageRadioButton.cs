/*
 * Extends the WPF radio button with per-state image sources, an image stretch mode and a
 * content-position flag. All of them are dependency properties, so XAML styles, triggers and
 * bindings can set or read them. The class only stores these values. Its static constructor makes
 * WPF look up a default style keyed on this type instead of the base radio button's.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dalneto.Utils.Controls
{
    public class ImageRadioButton : RadioButton
    {
        /// <summary>
        /// Each image property is registered with a null default, so an image for a state that was
        /// never set reads back as null.
        /// </summary>
        public static readonly DependencyProperty MouseOverImgSrcProperty = DependencyProperty.Register("MouseOverImgSrc", typeof (ImageSource), typeof (ImageRadioButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty PressedImgSrcProperty = DependencyProperty.Register("PressedImgSrc", typeof (ImageSource), typeof (ImageRadioButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty DisabledImgSrcProperty = DependencyProperty.Register("DisabledImgSrc", typeof (ImageSource), typeof (ImageRadioButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CheckedImgSrcProperty = DependencyProperty.Register("CheckedImgSrc", typeof (ImageSource), typeof (ImageRadioButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty UnCheckedImgSrcProperty = DependencyProperty.Register("UnCheckedImgSrc", typeof (ImageSource), typeof (ImageRadioButton), new UIPropertyMetadata(null));
        /// <summary>
        /// Defaults to Uniform, so a caller that never sets Stretch gets Uniform instead of the
        /// enum's zero value, None.
        /// </summary>
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof (Stretch), typeof (ImageRadioButton), new UIPropertyMetadata(Stretch.Uniform));
        public static readonly DependencyProperty ContentToBottomProperty = DependencyProperty.Register("ContentToBottom", typeof (bool), typeof (ImageRadioButton), new UIPropertyMetadata(false));

        static ImageRadioButton()
        {
            // Without this override, WPF would resolve the radio button's own implicit style, and
            // a theme style written for this type would not be applied by default.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ImageRadioButton), new FrameworkPropertyMetadata(typeof (ImageRadioButton)));
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. XAML and bindings set the
        /// dependency property directly, so any logic added to these setters would be bypassed
        /// then.
        /// </summary>
        public ImageSource MouseOverImgSrc
        {
            get { return (ImageSource) GetValue(MouseOverImgSrcProperty); }
            set { SetValue(MouseOverImgSrcProperty, value); }
        }

        public ImageSource PressedImgSrc
        {
            get { return (ImageSource) GetValue(PressedImgSrcProperty); }
            set { SetValue(PressedImgSrcProperty, value); }
        }

        public ImageSource DisabledImgSrc
        {
            get { return (ImageSource) GetValue(DisabledImgSrcProperty); }
            set { SetValue(DisabledImgSrcProperty, value); }
        }

        public ImageSource CheckedImgSrc
        {
            get { return (ImageSource) GetValue(CheckedImgSrcProperty); }
            set { SetValue(CheckedImgSrcProperty, value); }
        }

        public ImageSource UnCheckedImgSrc
        {
            get { return (ImageSource) GetValue(UnCheckedImgSrcProperty); }
            set { SetValue(UnCheckedImgSrcProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch) GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        /// <summary>
        /// The Category attribute groups this property under "Images" in designer property grids;
        /// no other property here carries a category.
        /// </summary>
        [Category("Images")]
        public bool ContentToBottom
        {
            get { return (bool) GetValue(ContentToBottomProperty); }
            set { SetValue(ContentToBottomProperty, value); }
        }
    }
}
