/*
 * Remembers the sort direction of a single column. Reading any other column name gives null.
 * Assigning null stores Ascending.
 */
namespace Dalneto.Utils.Data
{
    using System.ComponentModel;

    public class SortColumn
    {
        private string _currentCol;
        private ListSortDirection _currentSortDirection;
        public ListSortDirection? this[string colName]
        {
            get
            {
                return _currentCol == colName ? _currentSortDirection : default(ListSortDirection?);
            }
            set
            {
                _currentCol = colName;
                _currentSortDirection = value ?? ListSortDirection.Ascending;
            }
        }
    }
}
