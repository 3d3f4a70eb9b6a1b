/*
 * Holds page style, layout, transition, effect and three on/off drawing options;
 * SettingManager.Load supplies defaults when storage returns none.
 */
namespace GarbeLia.Core.Viewer.Models
{
	/// <summary>
	/// クライアント側でJSONシリアライズするための共通設定ファイル用クラス
	/// </summary>
	public class CommonSetting
	{
		public PageStyle PageStyle { get; set; }
		public PageLayout PageLayout { get; set; }
		public PageTransition PageTransition { get; set; }
		public PageEffect PageEffect { get; set; }
		public bool EnableNombre { get; set; }
		public bool UseHWRendering { get; set; }
		public bool IsDrawGraffiti { get; set; }
	}
}
