/*
 * Runs named commands on given text, reports command names and availability, and is told when the
 * page updates.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine
{
    public interface ITextFunction
    {
        string GetName(String command);
        // (zh) テキストに対する機能をdo it
        void Exec(String command, String text);
        // (zh) テキストへの指定された機能があるかどうか
        bool HasCommand(String command);
        void OnPageUpdated();
    }
}
