/*
 * Stores one graffiti annotation: its ID, last date, JSON version, stroke width and the drawn
 * lines, each of which is built from point objects.
 */
namespace Info.GarbeLia.Database
{
	/// <summary>
	/// GraffitiAnnotation テーブルのデータを保持するクラス。
	/// </summary>
	public class GraffitiAnnotationWrapper : CCommonWrapper
	{
		public string graffitiId;
		public long lastDate;
		public double jsonVersion;
		public CLI_GRAFFITI_LINE_WIDTH lineWidth;
        public GraffitiLineWrapper[] graffitiLineArray;
	}
}
