/*
 * Holds a file path and exposes an asynchronous rights check. The check runs on a thread-pool
 * task.
 */
using GarbeLia.Core.App.DataAccess.Service;
using Info.GarbeLia.Database;
using Dalneto.Utils.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace GarbeLia.Core.Viewer
{
    internal sealed class RightsChecker
    {
        #region Fields

        private string _Path;

        #endregion Fields

        #region Constructors

        public RightsChecker(string path)
        {
            _Path = path;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The returned task completes with false whatever path was stored.
        /// </summary>
        public Task<bool> CheckRightsAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                return false;
            });
        }

        #endregion Methods
    }
}
