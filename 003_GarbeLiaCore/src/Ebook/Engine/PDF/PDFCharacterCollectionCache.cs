/*
 * Keeps one character collection per page index, building it on the first request and reusing it
 * afterwards. mHistory lists the cached page indices from most to least recently requested; a hit
 * moves its index to the front. When more than 200 pages are held, the index at the back and its
 * collection are dropped before the new page is added, so at most 201 stay cached.
 */
using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    public class PDFCharacterCollectionCache
    {
        private PDFEngine mEngine;
        private Dictionary<int, PDFCharacterCollection> mCache = new Dictionary<int, PDFCharacterCollection>();
        private List<int> mHistory = new List<int>();

        public PDFCharacterCollectionCache(PDFEngine engine)
        {
            mEngine = engine;
        }

        public PDFCharacterCollection getAtByPageIndex(int pageIndex)
        {
            if (mCache.ContainsKey(pageIndex))
            {
                updateHistory(pageIndex);
                return mCache[pageIndex];
            }

            PDFCharacterCollection col = new PDFCharacterCollection(mEngine);
            int chSize = col.collect(pageIndex);
            // Pages that yield no characters are not cached, so each later request for them
            // collects again.
            if (chSize <= 0)
                return null;

            if (mCache.Count > 200)
            {
                int nHistory = mHistory.Count;
                int nLeastUse = mHistory[nHistory - 1];
                mHistory.RemoveAt(nHistory - 1);
                mCache.Remove(nLeastUse);
            }
            mHistory.Insert(0, pageIndex);

            mCache.Add(pageIndex, col);
            return col;
        }

        private void updateHistory(int pageIndex)
        {
            int i = mHistory.IndexOf(pageIndex);
            if (i != -1)
                mHistory.RemoveAt(i);
            mHistory.Insert(0, pageIndex);
        }
    }
}
