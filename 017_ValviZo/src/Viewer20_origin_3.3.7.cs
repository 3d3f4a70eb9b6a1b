/*
 * Finds WPF glyph typefaces and font streams with a fallback to a fixed list of families, keeping
 * glyph typefaces in a static cache, and manages one lazily registered IPC client channel for
 * getting remoting proxies by process id. Font requests go through LoadGlyphTypeface, and the
 * fallback families are tried in list order only when the requested family yields nothing. The
 * caches and the channel are static, so all instances and callers share them. A small helper
 * passes finalization preparation to a native wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.Canvas.GlyphRenderer;
using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Two.SyncObject;

internal sealed class FinalizerHelper
{
    public FinalizerHelper()
    {
    }

    public static void PrepareFinalize()
    {
        Info.GarbeLia.Database.NativeFinalizerWrapper.PrepareFinalize();
    }
}

public sealed class SystemFontManager : IFontManager
{
    /// <summary>
    /// Tried in this order, with the requested style kept, when the requested family gives no
    /// typeface.
    /// </summary>
    protected static List<string> FallbackFamilies = new List<string>
    {
        ResourceStrings.us(1043347045),
        ResourceStrings.us(1043347056),
        ResourceStrings.us(1043347008)
    };

    protected static ConcurrentDictionary<string, GlyphTypeface> GlyphTypefaceCache = new ConcurrentDictionary<string, GlyphTypeface>();

    protected static ConcurrentDictionary<string, FontUtil> FontUtilCache = new ConcurrentDictionary<string, FontUtil>();

    public SystemFontManager()
    {
    }

    public static GlyphTypeface FindGlyphTypeface(FontCollection.FontWithStyle font)
    {
        string key = BuildCacheKey(font);
        GlyphTypeface glyphTypeface = null;
        // A null result is cached as well, so later calls for the same key return null without
        // trying to load again. If two threads miss at once, both load, TryAdd keeps the first
        // entry, and each caller returns the value it loaded itself.
        if (!GlyphTypefaceCache.TryGetValue(key, out glyphTypeface))
        {
            glyphTypeface = LoadGlyphTypeface(font);
            if (glyphTypeface == null)
            {
                foreach (string familyName in FallbackFamilies)
                {
                    glyphTypeface = LoadGlyphTypeface(new FontCollection.FontWithStyle { FamilyName = familyName, Style = font.Style });
                    if (glyphTypeface != null)
                    {
                        break;
                    }
                }
            }
            GlyphTypefaceCache.TryAdd(key, glyphTypeface);
        }
        return glyphTypeface;
    }

    /// <summary>
    /// Makes two passes: the first returns a typeface whose StyleSimulations equal the requested
    /// style, and the second takes the first face that yields any glyph typeface at all. It returns
    /// null only when no face of the family produces one.
    /// </summary>
    private static GlyphTypeface LoadGlyphTypeface(FontCollection.FontWithStyle font)
    {
        GlyphTypeface result = null;
        GlyphTypeface candidate = null;
        FontFamily family = new FontFamily(font.FamilyName);
        foreach (Typeface typeface in family.GetTypefaces())
        {
            if (typeface.TryGetGlyphTypeface(out candidate) && candidate.StyleSimulations == font.Style)
            {
                result = candidate;
                break;
            }
        }
        if (result == null)
        {
            foreach (Typeface typeface in family.GetTypefaces())
            {
                if (typeface.TryGetGlyphTypeface(out result))
                {
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Uncached: each call loads the typeface again, first for the requested family and then for
    /// each fallback family.
    /// </summary>
    public Stream GetFontStream(FontCollection.FontWithStyle font)
    {
        Stream stream = ReadFontStream(font);
        if (stream == null)
        {
            foreach (string familyName in FallbackFamilies)
            {
                stream = ReadFontStream(new FontCollection.FontWithStyle { FamilyName = familyName, Style = font.Style });
                if (stream != null)
                {
                    break;
                }
            }
        }
        return stream;
    }

    protected Stream ReadFontStream(FontCollection.FontWithStyle font)
    {
        GlyphTypeface glyphTypeface = LoadGlyphTypeface(font);
        if (glyphTypeface == null)
        {
            return null;
        }
        return glyphTypeface.GetFontStream();
    }

    protected static string BuildCacheKey(FontCollection.FontWithStyle font)
    {
        // Joins family name, face index and style with the same separator between each part, so
        // fonts that differ in any of the three get separate entries.
        return string.Concat(new object[] { font.FamilyName, ResourceStrings.us(1043347024), font.FaceIndex, ResourceStrings.us(1043347024), font.Style });
    }

    /// <summary>
    /// Disposes and removes only FontUtil entries. Cached glyph typefaces stay in place.
    /// </summary>
    public void ReleaseCaches()
    {
        foreach (FontUtil fontUtil in FontUtilCache.Values)
        {
            if (fontUtil != null)
            {
                fontUtil.Dispose();
            }
        }
        FontUtilCache.Clear();
    }
}

public sealed class IpcClientConnection
{
    private static IpcClientChannel channel;

    public IpcClientConnection()
    {
    }

    static IpcClientConnection()
    {
    }

    public static void EnsureChannel()
    {
        IClientChannelSinkProvider sinkProvider = null;
        if (IpcClientConnection.channel == null)
        {
            IpcClientConnection.channel = new IpcClientChannel(ResourceStrings.us(1043349637), sinkProvider);
            // The second argument turns on channel security. Once the channel is set, later calls
            // do nothing until ReleaseChannel or a remoting failure clears it.
            ChannelServices.RegisterChannel(IpcClientConnection.channel, true);
        }
    }

    public static object GetRemoteObject(string processId, Type remoteObj)
    {
        try
        {
            if (IpcClientConnection.channel == null)
            {
                IpcClientConnection.EnsureChannel();
            }
            // The URL is a prefix, the server channel name, a separator and the process id.
            return Activator.GetObject(remoteObj, ResourceStrings.us(1043349661) + RemotingConstant.IPC_SERVER_CHANNEL + ResourceStrings.us(1043346957) + processId);
        }
        catch (RemotingException)
        {
            // Clearing the field makes the next call build and register a new channel. The caller
            // gets null in place of a proxy.
            IpcClientConnection.channel = null;
        }
        return null;
    }

    public static void ReleaseChannel()
    {
        if (IpcClientConnection.channel != null)
        {
            ChannelServices.UnregisterChannel(IpcClientConnection.channel);
            // Setting the field to null lets EnsureChannel create and register a new channel
            // later.
            IpcClientConnection.channel = null;
        }
    }
}
