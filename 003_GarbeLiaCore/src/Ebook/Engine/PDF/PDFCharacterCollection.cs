using System;
using System.Collections.Generic;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    // A container for glyph infos of one whole page.
    public class PDFCharacterCollection
    {
        private PDFEngine mEngine;
        private List<PDFCharacterInfo> mCollection = new List<PDFCharacterInfo>();
        private PDFCSegManager mCSegManager;

        public PDFCharacterCollection(PDFEngine engine)
        {
            mEngine = engine;
            mCSegManager = new PDFCSegManager(engine);
        }

        ~PDFCharacterCollection()
        {
        }

        public int Count
        {
            get { return mCollection.Count; }
        }

        public List<PDFCharacterInfo> Collection
        {
            get { return mCollection; }
        }

        /// <summary>
        /// Returns 1 for Normal flow or when there is no engine, and 0 for any other direction.
        /// </summary>
        public int PageDirection
        {
            get
            {
                if (mEngine == null)
                    return 1;

                if (mEngine.FlowDirection == FlowDirection.Normal)
                    return 1;
                else
                    return 0;

            }
        }

        public void clear()
        {
            mCSegManager.clear();
            mCollection.Clear();
        }

        /// <summary>
        /// Calls endFoxit on the interface before collecting. The returned list replaces the
        /// current collection, so a null result leaves Collection null and makes this return 0.
        /// The characters are then put in reading order: into sentences, sentences into
        /// paragraphs. Where the analysis finds nothing, the collected order stays.
        /// </summary>
        public int collect(int pageIndex)
        {
            mEngine.PDFInterface.endFoxit();
            System.Windows.Size size = new System.Windows.Size();
            mCollection = mEngine.PDFInterface.collectCharacterInfo(pageIndex, ref size);
            if (mCollection != null)
            {
                List<PDFSentence> sList = new PDFSentenceCreator(mEngine).create(mCollection, mEngine.FlowDirection, ref size);
                List<PDFParagraph> pList = sList == null ? null : mCSegManager.createParagraphs(sList, size);
                if (pList != null)
                    remakeCollection(pList);
                return mCollection.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null instead of throwing for any index outside 0..Count-1, and also when the
        /// collection is null after a failed collect.
        /// </summary>
        public PDFCharacterInfo getInfo(int chIndex)
        {
            try
            {
                return mCollection[chIndex];
            }
            catch (Exception e)
            {
                return null;
            }
        }


        /// <summary>
        /// Flattens paragraphs, then sentences, then characters into one list in that order, and
        /// replaces the collection with it. Clearing pList afterwards leaves the caller's list
        /// empty.
        /// </summary>
        private void remakeCollection(List<PDFParagraph> pList)
        {
            List<PDFCharacterInfo> collect = new List<PDFCharacterInfo>();
            foreach (PDFParagraph para in pList)
            {
                foreach (PDFSentence sen in para.Sentences)
                {
                    foreach (PDFCharacterInfo ch in sen.Characters)
                    {
                        collect.Add(ch);
                    }
                }
            }
            mCollection = collect;
            pList.Clear();
        }
    }
}
