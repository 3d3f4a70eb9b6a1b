/*
 * Loads and saves one viewer's settings through a storage obtained from the factory that
 * SettingStorageProvider holds globally. Either settings object is read lazily: the first read
 * calls Load, which fills both from storage or from built-in defaults. Save writes both back.
 * Without a factory, nothing is stored and the defaults are used.
 */
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Models
{
	/// <summary>
	/// 設定ファイルの保存/読込を扱うプロバイダ
	/// </summary>
	public class SettingStorageProvider
	{
		/// <summary>
		/// ストレージファクトリ
		/// 予めアプリ側からセットして使用する
		/// </summary>
		public static ISettingStorageFactory Factory { get; set; }
	}

	/// <summary>
	/// ビュアー設定の管理クラス
	/// </summary>
	public class SettingManager
	{
		public ViewerSetting _viewerSetting;
		public CommonSetting _commonSetting;

		bool _storageInit;
		ISettingStorage _storage;

		public SettingManager(string id)
		{
			Id = id;
		}

		private string Id { get; set; }

		public ViewerSetting ViewerSetting
		{
			get
			{
				// Load replaces both settings, so a CommonSetting that was already set is kept
				// and put back afterwards.
				if (_viewerSetting is null)
				{
					var commonSetting = _commonSetting;
					Load();
					if (commonSetting != null)
					{
						_commonSetting = commonSetting;
					}
				}
				return _viewerSetting;
			}
			set => _viewerSetting = value;
		}

		public CommonSetting CommonSetting
		{
			get
			{
				// Mirrors the ViewerSetting getter: a ViewerSetting that is already present
				// survives the Load that fills this one.
				if (_commonSetting is null)
				{
					var viewerSetting = _viewerSetting;
					Load();
					if (viewerSetting != null)
					{
						_viewerSetting = viewerSetting;
					}
				}
				return _commonSetting;
			}
			set => _commonSetting = value;
		}

		private ISettingStorage Storage
		{
			get
			{
				// The factory is consulted once per instance; if it is still null on first access,
				// this manager stays without storage even after a factory is set later.
				if (!_storageInit)
				{
					_storageInit = true;
					if (SettingStorageProvider.Factory != null)
					{
						_storage = SettingStorageProvider.Factory.Get(Id);
					}
				}
				return _storage;
			}
		}

		public void Load()
		{
			var defaultViewerSetting = new ViewerSetting
			{
				SettingId = null,
				Font = null,
				FontScale = 1.2,
				PageScale = 1.0,
				TextDirection = (short)FlowDirection.Vertical,
				UseDefaultContentTextDirection = true,
				Margin = null,
				LineSpacing = 1,
				WindowWidth = 0,
				WindowHeight = 0
			};
			var viewerSetting =  Storage?.LoadViewerSetting(defaultViewerSetting);
			// A missing storage and a null result both fall back to the defaults, for example
			// FontScale 1.2 and vertical text.
			ViewerSetting = viewerSetting ?? defaultViewerSetting;

			var commonSetting = Storage?.LoadCommonSetting();
			CommonSetting = commonSetting ?? new CommonSetting
			{
				PageStyle = PageStyle.Slide,
				PageLayout = PageLayout.Spread,
				PageTransition = PageTransition.Slide,
				PageEffect = PageEffect.None,
				EnableNombre = false,
				UseHWRendering = true,
				IsDrawGraffiti = true,
			};
		}

		public void Save()
		{
			if (Storage is null)
			{
				return;
			}

			// Reading both properties here runs Load if either is still null, so a manager that
			// was never loaded saves loaded or default values.
			Storage.SaveViewerSetting(ViewerSetting);
			Storage.SaveCommonSetting(CommonSetting);
		}
	}

	/// <summary>
	/// ビュアー側でJSONシリアライズするための設定ファイル用クラス
	/// </summary>
	public class ViewerSetting
	{
		public string SettingId { get; set; }
		/// <summary>
		/// BookId and FilePath get no default, so they are null whenever Load falls back to the
		/// defaults.
		/// </summary>
		public string BookId { get; set; }
		public string FilePath { get; set; }
		public string Font { get; set; }
		public double FontScale { get; set; }
		public double PageScale { get; set; }
		/// <summary>
		/// Holds a FlowDirection value as a short; the default is FlowDirection.Vertical.
		/// </summary>
		public short TextDirection { get; set; }
		bool _useDefaultContentTextDirection;
		public bool UseDefaultContentTextDirection
		{
			get => _useDefaultContentTextDirection;
			set => _useDefaultContentTextDirection = value;
		}
		public string Margin { get; set; }
		public int LineSpacing { get; set; }
		public double WindowWidth { get; set; }
		public double WindowHeight { get; set; }
	}
}
