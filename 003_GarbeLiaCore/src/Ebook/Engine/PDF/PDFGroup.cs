/*
 * Holds an ordered list of integer element numbers under a serial number fixed at construction.
 * The list can be edited by position or value, and two groups are equal when their lists match
 * element for element in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// PDF要素クラス
    /// </summary>
    public class PDFGroup
    {
        //Fields --------------------------------------------------
        private int mSerial = -1;
        /// <summary>
        /// Keeps insertion order and allows duplicates.
        /// </summary>
        private List<int> mList = new List<int>();

        //Properties ----------------------------------------------
        /// <summary>
        /// 要素数
        /// </summary>
        public int Count
        {
            get { return mList.Count; }
        }
        /// <summary>
        /// ListのGET
        /// </summary>
        public List<int> List
        {
            // Returns the live list, so changes made through it change the group.
            get { return mList; }
        }
        /// <summary>
        /// 指定した位置の要素にアクセス
        /// </summary>
        /// <param name="index">位置</param>
        /// <returns></returns>
        public int this[int index]
        {
            get { return mList[index]; }
            set
            {
                // An index at or past Count always appends at the end. With Count 2, setting [5] =
                // 7 stores 7 at position 2. A negative index throws.
                if (mList.Count > index)      //すでにListにあるなら
                {
                    mList[index] = value; //置き換える
                }
                else                        //なければ
                {
                    mList.Add(value);      //追加
                }
            }
        }
        /// <summary>
        /// グループのindex
        /// </summary>
        public int serialNo
        {
            // Read-only; set once by the constructor.
            get { return mSerial; }
        }

        //Function ------------------------------------------------
        public PDFGroup(int sno)
        {
            mSerial = sno;
        }

        public void Add(int no)
        {
            mList.Add(no);
        }
        public void Insert(int index, int no)
        {
            mList.Insert(index, no);
        }
        public int ElementAt(int index)
        {
            // Same result as the indexer getter; it throws for an out-of-range index.
            return mList.ElementAt<int>(index);
        }
        public void RemoveAt(int index)
        {
            mList.RemoveAt(index);
        }
        public void Remove(int item)
        {
            // Removes only the first occurrence of the value; nothing happens if it is absent.
            mList.Remove(item);
        }
        public bool Contains(int index)
        {
            // Tests for a value in the list, not a position.
            return mList.Contains(index);
        }
        public bool isEqual(PDFGroup another)
        {
            try
            {
                int cRet = mList.Count;

                // Different lengths are never equal.
                if (cRet != another.Count)        //要素数同じ
                {
                    return false;
                }

                for (int i = 0; i < cRet; ++i)    //順序+ 同じ数値
                {
                    // Order matters: [1, 2] and [2, 1] are not equal.
                    if (mList[i] != another.ElementAt(i))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception, such as a null argument, is treated as not equal.
                return false;
            }

        }

    }
}
