/*
 * Extension methods that ask an engine which layout it presents and return the matching layout
 * interface. For an engine implementing IPolymorphicLayout, the mode it reports decides, and an
 * interface is returned only while that mode is active. Any other engine is judged only by the
 * interfaces it implements. The As methods return null instead of throwing when the engine doesn't
 * qualify.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Layout;

namespace GarbeLia.Core.Viewer.Models
{
	/// <summary>Viewer向けIEngineレイアウト変換拡張メソッドクラス</summary>
	static class LayoutExtensions
	{
		/// <summary>Arranged(リフロー)レイアウトを取得する</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>Arrangedレイアウトを実装している場合、そのレイアウト。実装していない場合null。</returns>
		public static IArrangedLayout AsArrangedLayout(this IEngine engine)
		{
			IArrangedLayout currentArranged = null;
			if (engine is IPolymorphicLayout polymorphic)
			{
				// Example: a polymorphic engine that also implements IArrangedLayout but reports
				// IsArrangedLayout() as false gets null here, even though the cast alone would
				// succeed.
				if (polymorphic.IsArrangedLayout())
				{
					currentArranged = engine as IArrangedLayout;
				}
			}
			else
			{
				currentArranged = engine as IArrangedLayout;
			}

			return currentArranged;
		}

		/// <summary>Fixed(固定)レイアウトを取得する</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>Fixedレイアウトを実装している場合、そのレイアウト。実装していない場合null。</returns>
		public static IFixedLayout AsFixedLayout(this IEngine engine)
		{
			IFixedLayout currentFixed = null;
			if (engine is IPolymorphicLayout polymorphic)
			{
				if (polymorphic.IsFixedLayout())
				{
					currentFixed = engine as IFixedLayout;
				}
			}
			else
			{
				currentFixed = engine as IFixedLayout;
			}

			return currentFixed;
		}

		/// <summary>固定(テキスト)レイアウトを取得する</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>固定(テキスト)レイアウトを実装している場合、そのレイアウト。実装していない場合null。</returns>
		public static IFixedTextLayout AsFixedTextLayout(this IEngine engine)
		{
			IFixedTextLayout currentFixedText = null;
			if (engine is IPolymorphicLayout polymorphic)
			{
				// The fixed-text and comic checks compare Layout with a single LayoutMode value
				// instead of calling IsFixedLayout.
				if (polymorphic.Layout == LayoutMode.FixedText)
				{
					currentFixedText = engine as IFixedTextLayout;
				}
			}
			else
			{
				currentFixedText = engine as IFixedTextLayout;
			}

			return currentFixedText;
		}

		/// <summary>固定(コミック)レイアウトを取得する</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>固定(コミック)レイアウトを実装している場合、そのレイアウト。実装していない場合null。</returns>
		public static IComicLayout AsComicLayout(this IEngine engine)
		{
			IComicLayout currentComic = null;
			if (engine is IPolymorphicLayout polymorphic)
			{
				if (polymorphic.Layout == LayoutMode.Comic)
				{
					currentComic = engine as IComicLayout;
				}
			}
			else
			{
				currentComic = engine as IComicLayout;
			}

			return currentComic;
		}

		/// <summary>トレース倍率レイアウトを取得する</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>トレース倍率対応レイアウトを実装している場合、そのレイアウト。実装していない場合null。</returns>
		public static ITraceZoomable AsTraceZoomLayout(this IEngine engine)
		{
			// There is no mode check here: trace zoom depends only on the interface, even for a
			// polymorphic engine.
			return engine as ITraceZoomable;
		}

		/// <summary>トレース倍率レイアウト対応かどうか</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>トレース倍率対応レイアウトの場合true</returns>
		public static bool HasTraceZoomLayout(this IEngine engine)
		{
			return AsTraceZoomLayout(engine) != null;
		}

		/// <summary>現在のレイアウトが固定かどうかを返す</summary>
		/// <param name="engine">エンジン</param>
		/// <returns>レイアウトが固定の場合true</returns>
		public static bool IsFixedLayout(this IEngine engine)
		{
			if (engine is IPolymorphicLayout polymorphic)
			{
				// For a polymorphic engine only its reported mode counts, so this can be true
				// while AsFixedLayout returns null for an engine that doesn't implement
				// IFixedLayout.
				return polymorphic.IsFixedLayout();
			}
			return engine is IFixedLayout;
		}
	}
}
