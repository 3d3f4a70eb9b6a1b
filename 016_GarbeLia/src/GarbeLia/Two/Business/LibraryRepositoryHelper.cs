/*
 * Merges a store's program list into the caller's bookshelf list and sorts it by title number, and
 * copies a SecureString into a managed string. Entries are matched by program ID: a matched entry
 * only has an empty thumbnail path or a negative size filled in. An unmatched program becomes a
 * new OneBookInfo built from a LibraryProgramDetailWrapper, with its bought flag confirmed by a
 * bibliography request through a shared SyncServiceWrapper created on first need. The list passed
 * in is changed in place and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Info.GarbeLia.Database;
using GarbeLia.Two.Model;

namespace GarbeLia.Two.Business
{
    public sealed class LibraryRepositoryHelper 
    {
        static LibraryRepositoryHelper()
        {
        }

        #region PASSWORD

        /// <summary>
        /// Copies the secure contents into an unmanaged BSTR, reads that into an ordinary string,
        /// then zeroes and frees the BSTR; the returned string holds the characters as plain text.
        /// </summary>
        public static String Encrypt(SecureString value)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                // The finally block also runs when reading throws, so the unmanaged copy is wiped
                // either way.
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

        #endregion

        /// <summary>
        /// Created on the first bought, unmatched item and reused by later calls.
        /// </summary>
        private static SyncServiceWrapper syncService;
        /// <summary>
        /// Convert From Store premium syncservice bookList to OneBookInfo List
        /// </summary>
        /// <param name="aBookInfoWrapArray"></param>
        /// <param name="aMyBookShelfInfoArray"></param>
        /// <returns></returns>
        public static List<GarbeLia.Two.Model.OneBookInfo> StoreBookListToOneBookList(List<ProgramWrapper> aBookInfoWrapArray, List<Two.Model.OneBookInfo> aMyBookShelfInfoArray)
        {
            //Check from store information
            bool hitTag = false;
            // Each store item scans the shelf list, so n store items against m entries cost up to
            // n times m comparisons.
            foreach (ProgramWrapper storeItem in aBookInfoWrapArray)
            {
                hitTag = false;
                foreach (Two.Model.OneBookInfo oldItem in aMyBookShelfInfoArray)
                {
                    // Equals is called on ProgramId, so every shelf entry needs a non-null one;
                    // the comparison uses the current culture.
                    if (oldItem.ProgramId.Equals(storeItem.programId, StringComparison.CurrentCulture))
                    {
                        if (string.IsNullOrEmpty(oldItem.ThumbnailFullPath)) { oldItem.ThumbnailFullPath = storeItem.thumbnailUrl; }
                        // A negative size is replaced by the first item's fileSize; itemArray
                        // needs at least one element here and below.
                        if (oldItem.ItemSize < 0) { oldItem.ItemSize = storeItem.itemArray[0].fileSize; }
                        hitTag = true;
                        break;
                    }
                }

                //Create new object
                if (!hitTag)
                {
                    LibraryProgramDetailWrapper lpd = new LibraryProgramDetailWrapper();
                    lpd.title = storeItem.title;
                    // Only the first author is used; authorArray and publisher must be non-null.
                    lpd.author = storeItem.authorArray[0].name;
                    lpd.publisher = storeItem.publisher.name;
                    lpd.thumbnailPath =
                    storeItem.thumbnailUrl;
                    lpd.rate = storeItem.rating;
                    lpd.reservationFlag = storeItem.itemArray[0].reservation;
                    lpd.titleNo = storeItem.titleNo;
                    lpd.productId = storeItem.programId;
                    lpd.salesId= storeItem.itemArray[0].itemId;
                    lpd.reservationFlag = storeItem.itemArray[0].preorderStatus;

                    bool boughtFlag = storeItem.itemArray[0].boughtFlag;
                    if (boughtFlag)
                    {
                        if (null == syncService)
                        {
                            syncService = new SyncServiceWrapper();
                        }
                        // A null bibliography for the item clears the bought flag, so the new
                        // entry counts as not bought.
                        SyncProgramWrapper body = syncService.getBibliography(storeItem.itemArray[0].itemId, string.Empty, CLI_SYNC_CONTENT_TYPE.ALL);
                        if (null == body)
                        {
                            boughtFlag = false;
                        }
                    }

                    Two.Model.OneBookInfo entity = new Two.Model.OneBookInfo(lpd);
                    entity.BoughtFlag = boughtFlag;
                    // New entries take their size straight from the store item, while matched ones
                    // keep any non-negative size they already have.
                    entity.ItemSize = storeItem.itemArray[0].fileSize;
                    aMyBookShelfInfoArray.Add(entity);
                }
            }
            
            //Sort
            aMyBookShelfInfoArray.Sort(delegate(GarbeLia.Two.Model.OneBookInfo x, GarbeLia.Two.Model.OneBookInfo y) 
            {
                // Sorts ascending: TitleNo 3 and 7 give -4, so 3 comes first. List.Sort is not
                // stable, so entries with equal TitleNo may change order.
                return x.TitleNo - y.TitleNo;
            });

            return aMyBookShelfInfoArray; 
        }

    }
}
