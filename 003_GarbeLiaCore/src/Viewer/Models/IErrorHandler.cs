/*
 * Public contract that turns an Exception and a fallback string into a message string.
 */
using System;
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public interface IErrorHandler
	{
		string TranslateMessage( Exception e, string defaultMessage );
	}
}
