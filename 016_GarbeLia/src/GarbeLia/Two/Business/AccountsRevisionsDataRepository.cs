/*
 * Keeps per-member revision numbers in a dictionary keyed by member ID, backed by an XML file that
 * DataContractSerializer writes as a list of holders. SetRevision and GetRevision both load the
 * file when the dictionary is empty, so the first call reads disk and later ones use memory.
 * SetRevision rewrites the whole file after every change. revisionWich picks the counter: 0
 * bookshelf, 1 shelf, 2 book, 3 reading, 4 annotation, 5 smart shelf; other values change nothing
 * on set and return 0 on get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using GarbeLia.Model;
using Dalneto.Utils.Diagnostics;

namespace GarbeLia.Two.Business
{
    public sealed class AccountsRevisionsDataRepository 
    {
        /// <summary>
        /// Must be non-blank before any load or store, or both throw InvalidOperationException.
        /// </summary>
        private string _cacheFilePath;
        /// <summary>
        /// In-memory copy of the file; an empty dictionary is taken by both public methods to mean
        /// not yet loaded.
        /// </summary>
        private Dictionary<string, AccountRevisionDataHolder> _accountsBook = new Dictionary<string, AccountRevisionDataHolder>();
        
        public AccountsRevisionsDataRepository(string cacheFilePath)
        {
            _cacheFilePath = cacheFilePath;
        }

        /// <summary>
        /// Set Each Revision Number according to id. id at construct function
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="revisionWich">Doing flag</param>
        /// <param name="revisionNumber"></param>
        public void SetRevision(string memberID, int revisionWich, long revisionNumber)
        {

            // When the file is missing the load returns without change, so each call retries it
            // until a store has written the file.
            if (_accountsBook.Count <= 0)
            {
                LoadFromFile();
            }

            //Get object
            AccountRevisionDataHolder holder = null;
            bool newObject = false;
            // The dictionary's default comparer is ordinal and case-sensitive, so IDs differing
            // only in case are separate members.
            if (_accountsBook.Count > 0 && _accountsBook.ContainsKey(memberID))
            {
                holder = _accountsBook[memberID];
            }
            else
            {
                // A new holder starts with all six revisions at 0 and gets only the chosen one
                // set.
                holder = new AccountRevisionDataHolder();
                // Setting MemberID also computes the base64 form that the file stores.
                holder.MemberID = memberID;
                newObject = true;
            }

            //Edit object
            if (0 == revisionWich)
            {
                // With a revisionWich outside 0 to 5 nothing is set, yet the holder is still
                // stored and the file rewritten.
                holder.BookShelfRevision = revisionNumber;
            }
            else if (1 == revisionWich)
            {
                holder.ShelfRevision = revisionNumber;
            }
            else if (2 == revisionWich)
            {
                holder.BookRevision = revisionNumber;
            }
            else if (3 == revisionWich)
            {
                holder.ReadingRevision = revisionNumber;
            }
            else if (4 == revisionWich)
            {
                holder.AnnotationRevision = revisionNumber;
            }
            else if (5 == revisionWich) 
            {
                holder.SmartShelfRevision = revisionNumber;
            }

            //Store object
            if (newObject)
            {
                // Add is used because newObject means the key was absent; the else branch stores
                // the same reference back.
                _accountsBook.Add(holder.MemberID, holder);
            }
            else
            {
                _accountsBook[holder.MemberID] = holder;
            }

            //Save to file
            StoreToFile();
        }

        /// <summary>
        /// Get Revision Number
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="revisionWich"></param>
        /// <returns></returns>
        public long GetRevision(string memberID, int revisionWich)
        {
            if (_accountsBook == null) { throw new System.InvalidOperationException(); }
            // Null or blank IDs return 0 without touching the file.
            if (string.IsNullOrWhiteSpace(memberID)) { return 0; }

            if (_accountsBook.Count <= 0)
            {
                LoadFromFile();
            }

            AccountRevisionDataHolder holder = null;
            if (_accountsBook.Count > 0 && _accountsBook.ContainsKey(memberID))
            {
                holder = _accountsBook[memberID];
            }
            else
            {
                // An unknown member gets a holder that is not stored, so every counter reads as 0
                // and nothing is added.
                holder = new AccountRevisionDataHolder();
                holder.MemberID = memberID;
            }

            if (0 == revisionWich)
            {
                return holder.BookShelfRevision;
            }
            else if (1 == revisionWich)
            {
                return holder.ShelfRevision;
            }
            else if (2 == revisionWich)
            {
                return holder.BookRevision;
            }
            else if (3 == revisionWich)
            {
                return holder.ReadingRevision;
            }
            else if (4 == revisionWich)
            {
                return holder.AnnotationRevision;
            }
            else if (5 == revisionWich)
            {
                return holder.SmartShelfRevision;
            }

            return 0;
        }

        private void StoreToFile()
        {
            if (string.IsNullOrWhiteSpace(_cacheFilePath)) 
            { 
                Trace.Debug(5000, "[ERROR] - Can not open file because file path is invalid."); 
                throw new System.InvalidOperationException(); 
            }

            // An empty dictionary writes nothing, so an existing file is not replaced by an empty
            // list.
            if (_accountsBook != null && _accountsBook.Count > 0)
            {
                DataContractSerializer json = new DataContractSerializer(typeof(List<AccountRevisionDataHolder>));
                XmlWriterSettings xwsetting = new XmlWriterSettings();
                // UTF8Encoding(false) leaves out the byte order mark.
                xwsetting.Encoding = new System.Text.UTF8Encoding(false);
                // Creating the writer on a path creates the file or overwrites it.
                XmlWriter writer = XmlWriter.Create(_cacheFilePath, xwsetting);
                // Only values are written; keys are rebuilt from each holder's MemberID on load.
                List<AccountRevisionDataHolder> list = new List<AccountRevisionDataHolder>(_accountsBook.Values);
                json.WriteObject(writer, list);
                writer.Close();
            }
        }

        private void LoadFromFile()
        {
            if (string.IsNullOrWhiteSpace(_cacheFilePath)) 
            { 
                Trace.Debug(5000, "[ERROR] - Can not open file because file path is invalid."); 
                throw new System.InvalidOperationException(); 
            }

            // A missing file is not an error: the dictionary stays empty and reads default to 0.
            if (!File.Exists(_cacheFilePath)) 
            { 
                Trace.Debug(5000, "File is not exist, new file make. Plz check this message if sync revision not work."); 
                return; 
            }

            if (_accountsBook.Count > 0)
            {
                Trace.Debug(5000, "Accounts book is not empty, clear before read file.");
                // Add below throws ArgumentException on a key already present, so the dictionary
                // must start empty; two holders with the same member ID in the file also make the
                // load throw.
                _accountsBook.Clear();
            }

            DataContractSerializer json = new DataContractSerializer(typeof(List<AccountRevisionDataHolder>));
            XmlReader reader = XmlReader.Create(_cacheFilePath);
            // The file must hold the List root that StoreToFile writes; each item's MemberID comes
            // from decoding its "md" element.
            foreach (AccountRevisionDataHolder item in (List<AccountRevisionDataHolder>)json.ReadObject(reader))
            {
                _accountsBook.Add(item.MemberID, item);   
            }
            reader.Close();
        }
    }
}
