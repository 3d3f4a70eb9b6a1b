/*
 * Public factory that returns an ISettingStorage selected by a string id.
 */
using System.Windows;

namespace GarbeLia.Core.Viewer.Models
{
	public interface ISettingStorageFactory
	{
		ISettingStorage Get( string id );
	}
}
