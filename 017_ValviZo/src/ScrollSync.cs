/*
 * Attached double properties that let a vertical or horizontal offset be set or bound on an
 * element and, when that element is a ScrollViewer, scroll it to that offset. Each property's
 * change callback does the scrolling. On any other element type the value is stored but has no
 * effect.
 */
using System.Windows;
using System.Windows.Controls;

public sealed class ScrollSync
{
	/// <summary>
	/// Registered under a name from ResourceStrings with a default of 0. The callback runs only
	/// when the value actually changes, so setting the same offset again does not scroll again.
	/// </summary>
	public static DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached(ResourceStrings.LoadString(1043354554), typeof(double), typeof(ScrollSync), new UIPropertyMetadata(0d, new PropertyChangedCallback(OnVerticalOffsetChanged)));

	public static DependencyProperty HorizontalOffsetProperty = DependencyProperty.RegisterAttached(ResourceStrings.LoadString(1043354509), typeof(double), typeof(ScrollSync), new UIPropertyMetadata(0d, new PropertyChangedCallback(OnHorizontalOffsetChanged)));

	public static void SetVerticalOffset(FrameworkElement element, double value)
	{
		element.SetValue(VerticalOffsetProperty, value);
	}

	public static double GetVerticalOffset(FrameworkElement element)
	{
		return (double)element.GetValue(VerticalOffsetProperty);
	}

	private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
	{
		ScrollViewer scrollViewer = target as ScrollViewer;
		if (scrollViewer != null)
		{
			// ScrollToVerticalOffset is used because ScrollViewer's own offset properties are
			// read-only.
			scrollViewer.ScrollToVerticalOffset((double)args.NewValue);
		}
	}

	public static void SetHorizontalOffset(FrameworkElement element, double value)
	{
		element.SetValue(HorizontalOffsetProperty, value);
	}

	public static double GetHorizontalOffset(FrameworkElement element)
	{
		return (double)element.GetValue(HorizontalOffsetProperty);
	}

	private static void OnHorizontalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
	{
		ScrollViewer scrollViewer = target as ScrollViewer;
		if (scrollViewer != null)
		{
			scrollViewer.ScrollToHorizontalOffset((double)args.NewValue);
		}
	}
}
