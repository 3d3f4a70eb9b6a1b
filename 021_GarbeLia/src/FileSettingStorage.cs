/*
 * Persists reader settings as XML under a "Setting" folder in the user's download directory. There
 * are three files: a per-book viewer file, a shared common.xml viewer file, and a common.settings
 * file for page options. Loading prefers the per-book file, then common.xml, then the caller's
 * defaults. The page-turn direction is also kept in the viewer repository, keyed by the book's
 * library id, and on load it overrides the stored text direction. Saving writes the viewer setting
 * to both viewer files. I/O and serialization failures are swallowed, so loads return null or
 * defaults and saves stop quietly.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using GarbeLia.Core.Viewer;
using GarbeLia.Core.Viewer.Models;
using ValviZo;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;

/// <summary>
/// 설정 정보를 파일로 저장하고 읽는 기능을 제공합니다.
/// </summary>
sealed class FileSettingStorage : ISettingStorage
{
    /// <summary>
    /// Path of the opened book. Besides naming the per-book file, it is the key for library-id
    /// lookups and locates the .gms file to delete.
    /// </summary>
    string filePath;
    string settingFilePath;
    string commonFilePath;
    string commonSettingFilePath;

    /// <summary>
    /// FileSettingStorage 의 새 인스턴스를 초기화합니다.
    /// </summary>
    /// <param name="filePath">현재 열린 파일</param>
    public FileSettingStorage(string filePath)
    {
        this.filePath = filePath;

        // The settings folder comes from the user repository's download directory, not from the
        // book's own folder. It is created if missing, so later FileMode.Create writes find it.
        var settingPath = ViewModelLocator.GetUserRepository().DownloadDirectory;
        Path.GetDirectoryName(this.filePath);

        // The per-book name is the last backslash-separated segment of the book path plus ".xml",
        // so a path ending in "novel.ebook" gives a file name ending in "novel.ebook.xml".
        string[] val = this.filePath.Split('\\'); // 해당 HyBook의 본파일 명 가져오기
        var settingDir = settingPath + "\\Setting\\" + GarbeLia.AppInfo.bhe();

        if (!Directory.Exists(settingDir))
        {
            Directory.CreateDirectory(settingDir);
        }

        this.settingFilePath = settingDir + val[val.Length - 1L] + ".xml";//설정값

        // Both common files share the folder used for per-book files, so every book reads and
        // writes the same pair.
        var commonDir = settingDir;
        this.commonFilePath = Path.Combine(commonDir, "common.xml");
        this.commonSettingFilePath = Path.Combine(commonDir, "common.settings");
    }

    /// <summary>
    /// 뷰어 설정을 읽습니다.
    /// </summary>
    /// <param name="original">원본</param>
    /// <returns>읽은 뷰어 설정입니다.</returns>
    public ViewerSetting LoadViewerSetting(ViewerSetting original)
    {
        // Without a per-book file, the common setting serves as a template. Its book-specific ids
        // and path are blanked and the caller's text direction is kept, so one book's direction
        // does not carry over to another. If neither file loads, the original passed in is
        // returned unchanged.
        ViewerSetting viewerSetting = this.LoadSetting(this.settingFilePath);

        if (viewerSetting == null)
        {
            viewerSetting = this.LoadSetting(this.commonFilePath);
            
            if (viewerSetting != null)
            {
                viewerSetting.SettingId = string.Empty;
                viewerSetting.BookId = string.Empty;
                viewerSetting.FilePath = string.Empty;
                viewerSetting.TextDirection = original.TextDirection;
                viewerSetting.UseDefaultContentTextDirection = original.UseDefaultContentTextDirection;
            }
        }

        return viewerSetting ?? original;
    }

    private ViewerSetting LoadSetting(string path)
    {
        try
        {
            // FileMode.Open throws FileNotFoundException, an IOException, when no file exists yet,
            // and an empty file skips the body. Malformed XML makes XmlSerializer throw
            // InvalidOperationException. All three cases end in the null return below.
            using (var fs = new FileStream(path, System.IO.FileMode.Open))
            {
                if (fs.Length > 0)
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(SettingXml));
                    var xml = (SettingXml)deserializer.Deserialize(fs);
                    var result = new ViewerSetting()
                    {
                        SettingId = xml.settingId,
                        BookId = xml.bookId,
                        FilePath = xml.filePath,
                        Font = xml.font,
                        FontScale = xml.fontScale,
                        PageScale = xml.pageScale,
                        TextDirection = xml.textDirection,
                        UseDefaultContentTextDirection = false,
                        Margin = xml.margin,
                        LineSpacing = xml.lineSpacing,
                        WindowWidth = xml.windowWidth,
                        WindowHeight = xml.windowHeight
                    };

                    // The library id comes from the book path field, not from the path argument,
                    // so reading common.xml still applies this book's saved turning. A known RTL
                    // turning sets TextDirection to 2 and any other known value sets 0. An unknown
                    // turning or a missing record keeps the value from the XML.
                    var codeGuid = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(filePath);
                    var convertResultWrapper = ViewModelLocator.GetViewerRepository().GetReadingInfo(codeGuid);
                    if (convertResultWrapper != null && convertResultWrapper.lastTurning != CLI_VIEWER_TURNING_TYPE.CLI_TURNING_UNKNOWN)
                    {

                        if (CLI_VIEWER_TURNING_TYPE.CLI_TURNING_RTL == convertResultWrapper.lastTurning)
                        {
                            // RTL
                            result.TextDirection = 2;
                        }
                        else
                        {
                            // 나머지면 LTR
                            result.TextDirection = 0;
                        }
                    }

                    return result;
                }
            }
        }
        catch (IOException)
        {
        }
        catch (InvalidOperationException)
        {
        }

        return null;
    }

    /// <summary>
    /// 뷰어 설정을 저장합니다.
    /// </summary>
    /// <param name="setting">저장할 설정입니다.</param>
    public void SaveViewerSetting(ViewerSetting setting)
    {
        try
        {
            SettingXml settingXml;
            XmlSerializer serializer;

            // The direction is mapped as in LoadSetting: 2 is stored as RTL turning, and every
            // other value, for example 1, is stored as LTR. This happens before any file is
            // written.
            CLI_VIEWER_TURNING_TYPE turningValue = CLI_VIEWER_TURNING_TYPE.CLI_TURNING_UNKNOWN;
            if (2 == setting.TextDirection)
            {
                // RTL
                turningValue = CLI_VIEWER_TURNING_TYPE.CLI_TURNING_RTL;
            }
            else
            {
                // 나머지면 LTR
                turningValue = CLI_VIEWER_TURNING_TYPE.CLI_TURNING_LTR;
            }

            var codeGuid = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(filePath);
            ViewModelLocator.GetViewerRepository().SetTurningType(codeGuid, turningValue);

            settingXml = new SettingXml
            {
                settingId = setting.SettingId,
                bookId = setting.BookId,
                filePath = setting.FilePath,
                font = setting.Font,
                fontScale = setting.FontScale,
                pageScale = setting.PageScale,
                textDirection = setting.TextDirection,
                margin = setting.Margin,
                lineSpacing = setting.LineSpacing,
                windowWidth = setting.WindowWidth,
                windowHeight = setting.WindowHeight
            };

            serializer = new XmlSerializer(typeof(SettingXml));

            // FileMode.Create truncates existing files. The same XML goes to the per-book file and
            // then to common.xml, so the most recently saved book becomes the template for books
            // without their own file. If the first write fails, the second is skipped.
            using (var fs = new FileStream(this.settingFilePath, System.IO.FileMode.Create))
            {
                serializer.Serialize(fs, settingXml);
            }

            using (var fs = new FileStream(this.commonFilePath, System.IO.FileMode.Create))
            {
                serializer.Serialize(fs, settingXml);
            }

            // The extension test is an ordinal, case-sensitive comparison, so only a lower-case
            // ".ebook" extension triggers the .gms deletion.
            if (Path.GetExtension(this.filePath).Equals(".ebook"))
            {
                this.DeleteGmsFile();
            }
        }
        catch (IOException)
        {
        }
        catch (InvalidOperationException)
        {
        }
        catch (AccessViolationException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }

    private void DeleteGmsFile()
    {
        new SingleExtensionSource(Path.GetFileName(this.filePath));
        // The .gms path lies in a "Setting" folder beside the book itself, not in the
        // download-based folder used for the XML files. File.Delete does nothing for an absent
        // file, and a missing folder raises an IOException that is ignored.
        string settingPath = Path.GetDirectoryName(this.filePath);
        string fileName = Path.GetFileNameWithoutExtension(this.filePath);
        var fullPath = settingPath + "\\Setting\\" + fileName + ".gms";

        try
        {
            File.Delete(fullPath);
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// 뷰어 공통 설정을 읽습니다.
    /// </summary>
    /// <returns>읽은 뷰어 설정입니다.</returns>
    public CommonSetting LoadCommonSetting()
    {
        try
        {
            using (var fs = new FileStream(this.commonSettingFilePath, System.IO.FileMode.Open))
            {
                if (fs.Length > 0)
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(CommonSettingXml));
                    var xml = (CommonSettingXml)deserializer.Deserialize(fs);
                    PageStyle pageStyle;
                    // Each stored short is parsed back through its string form. Slide, Slide and
                    // None are the fallbacks when parsing fails.
                    if (!Enum.TryParse(xml.pageStyle.ToString(), out pageStyle))
                    {
                        pageStyle = PageStyle.Slide;
                    }

                    // The stored page layout is not read: the result always uses
                    // PageLayout.Spread, round-tripped through its numeric string.
                    PageLayout pageLayout = (PageLayout)Enum.Parse(typeof(PageLayout), ((int)PageLayout.Spread).ToString());

                    PageTransition pageTransition;
                    if (!Enum.TryParse(xml.pageTransition.ToString(), out pageTransition))
                    {
                        pageTransition = PageTransition.Slide;
                    }

                    PageEffect pageEffect;
                    if (!Enum.TryParse(xml.pageEffect.ToString(), out pageEffect))
                    {
                        pageEffect = PageEffect.None;
                    }

                    return new CommonSetting
                    {
                        PageStyle = pageStyle,
                        PageLayout = pageLayout,
                        PageTransition = pageTransition,
                        PageEffect = pageEffect,
                        EnableNombre = xml.enableNombre != 0,
                        UseHWRendering = xml.useHWRendering != 0
                    };
                }
            }
        }
        catch (IOException)
        {
        }
        catch (InvalidOperationException)
        {
        }

        return null;
    }

    /// <summary>
    /// 뷰어 공통 설정을 저장합니다.
    /// </summary>
    /// <param name="setting">저장할 설정입니다.</param>
    public void SaveCommonSetting(CommonSetting setting)
    {
        try
        {
            // Enums are written as their short values and booleans as 1 or 0. FileMode.Create
            // replaces any previous contents.
            using (var fs = new FileStream(this.commonSettingFilePath, System.IO.FileMode.Create))
            {
                var settingXml = new CommonSettingXml()
                {
                    pageStyle = (short)setting.PageStyle,
                    pageLayout = (short)setting.PageLayout,
                    pageTransition = (short)setting.PageTransition,
                    pageEffect = (short)setting.PageEffect,
                    enableNombre = (short)(setting.EnableNombre ? 1 : 0),
                    useHWRendering = (short)(setting.UseHWRendering ? 1 : 0)
                };
                XmlSerializer serializer = new XmlSerializer(typeof(CommonSettingXml));
                serializer.Serialize(fs, settingXml);
            }
        }
        catch (IOException)
        {
        }
        catch (InvalidOperationException)
        {
        }
        catch (AccessViolationException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }
}
