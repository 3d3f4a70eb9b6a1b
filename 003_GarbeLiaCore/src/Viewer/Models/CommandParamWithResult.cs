/*
 * Carries a command parameter together with a bool result that can be written back for the caller.
 */
namespace GarbeLia.Core.Viewer.Models
{
	class CommandParamWithResult<T>
	{
		public T Param { set; get; }
		public bool Result { set; get; }
	}
}
