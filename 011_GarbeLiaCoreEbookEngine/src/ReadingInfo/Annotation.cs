using System;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	/// <summary>Annotation格納クラス</summary>
	public class Annotation : IComparable<Annotation>
	{

		/// <summary>
		/// アノテーションを識別するID
		/// </summary>
		public string AnnotationId { get; set; }

		/// <summary>
		/// 選択範囲の開始位置
		/// </summary>
		public ICharacterIndex Start { get; set; }

		/// <summary>
		/// 選択範囲の終了位置
		/// </summary>
		public ICharacterIndex End { get; set; }

		/// <summary>
		/// 選択範囲を識別するための検索文字列
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// 注釈
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// デザイン色
		/// </summary>
		public Color Color { get; set; }

		/// <summary>
		/// ハイライトや下線の種類
		/// </summary>
		public ANNOTATION_TYPE MarkType { get; set; }

		/// <summary>
		/// CompareTo Method
		/// </summary>
		public int CompareTo(Annotation other)
		{
			// A null annotation sorts before any other.
			if (other == null) return 1;
			// Orders by start position only; Start must be non-null.
			return Start.CompareTo(other.Start);
		}
	}
}
