/*
 * Checks that a source table has a column for every column name in a master table; extra source
 * columns are ignored.
 */
using System.Data;

namespace Talvovan.DgisWorldship.Repository
{
    public class StructurePolicy
    {
        public bool CompareDataTables(DataTable master, DataTable source)
        {
            bool result = true;
            foreach (DataColumn column in master.Columns)
            {
                try
                {
                    // The name indexer yields null for a missing column, so reading ColumnName
                    // throws and marks the result false; an empty master returns true.
                    string name = source.Columns[column.ColumnName].ColumnName;
                }
                catch (System.Exception)
                {
                    result = false;
                }
            }
            return result;
        }
    }
}
