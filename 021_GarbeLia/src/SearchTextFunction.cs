/*
 * Offers four commands for selected text: web, wiki and dictionary searches that open a URL with
 * the default handler, and a copy to the clipboard. GetName, HasCommand and Exec compare against
 * the same four table strings, so a new command has to be added to all three.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using GarbeLia.Core.Ebook.Engine;

internal sealed class SearchTextFunction : ITextFunction
{
    private string lcType;

    public SearchTextFunction(string lcType)
    {
        this.lcType = lcType;
    }

    public string GetName(string command)
    {
        if (command == StringTable.Get(1605479160))
        {
            return GarbeLia.Properties.Resources.SearchWeb;
        }
        if (command == StringTable.Get(1605479138))
        {
            return GarbeLia.Properties.Resources.SearchWiki;
        }
        if (command == StringTable.Get(1605479063))
        {
            return GarbeLia.Properties.Resources.SearchDictionary;
        }
        if (command == StringTable.Get(1605479046))
        {
            return GarbeLia.Properties.Resources.CopyCommandStr;
        }
        return null;
    }

    public void Exec(string command, string text, long position, IEnumerable<int> pages, IEnumerable<int> starts, IEnumerable<int> lengths)
    {
        // Only the first 138 characters are used, and Math.Min keeps Substring in range: 200
        // characters give 138, while 50 give all 50.
        string target = text.Substring(0, Math.Min(text.Length, 138));
        if (command == StringTable.Get(1605479046))
        {
            CopyToClipboard(target);
            return;
        }
        string url = null;
        if (command == StringTable.Get(1605479160))
        {
            url = BuildWebSearchUrl(target);
        }
        else if (command == StringTable.Get(1605479138))
        {
            url = BuildWikiUrl(target);
        }
        else if (command == StringTable.Get(1605479063))
        {
            url = BuildDictionaryUrl(target);
        }
        // An unknown command leaves url null, and OpenUrl then returns without doing anything.
        OpenUrl(url);
    }

    public bool HasCommand(string command)
    {
        if (command == StringTable.Get(1605479160))
        {
            return true;
        }
        if (command == StringTable.Get(1605479138))
        {
            return true;
        }
        if (command == StringTable.Get(1605479063))
        {
            return true;
        }
        if (command == StringTable.Get(1605479046))
        {
            return true;
        }
        return false;
    }

    public void OnPageUpdated()
    {
    }

    private void CopyToClipboard(string text)
    {
        // Blank or whitespace selections are not copied.
        if (string.IsNullOrWhiteSpace(text))
        {
            return;
        }
        Clipboard.SetText(text);
    }

    private string BuildWebSearchUrl(string text)
    {
        // EscapeDataString percent-encodes the text, e.g. "a b" becomes "a%20b", so spaces and
        // reserved characters cannot break the URL.
        return StringTable.Get(1605479051) + Uri.EscapeDataString(text);
    }

    private string BuildWikiUrl(string text)
    {
        return StringTable.Get(1605478738) + Uri.EscapeDataString(text);
    }

    private string BuildDictionaryUrl(string text)
    {
        return StringTable.Get(1605478767) + Uri.EscapeDataString(text) + StringTable.Get(1605478706);
    }

    private void OpenUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return;
        }
        try
        {
            // Process.Start hands the URL to the shell's default handler; a Win32Exception, e.g.
            // when nothing is registered for it, is ignored.
            Process.Start(url);
        }
        catch (Win32Exception)
        {
        }
    }
}
