/*
 * Checks StructurePolicy.CompareDataTables on tables that have column names and no rows. A source
 * with the master's columns in another order plus an extra column passes. A source that lacks
 * ProperShippingName fails. So only master columns missing from the source decide the result.
 */
using System.Data;
using Talvovan.DgisWorldship.Repository;
using Xunit;

namespace Talvovan.DgisWorldship.Tests
{
    /// <summary>
    /// The structure check that Load DGIS Database runs against the Worldship table.
    /// </summary>
    public class StructurePolicyTests
    {
        /// <summary>
        /// Columns are added by name only and no rows are added, so the test cases differ only in
        /// their column names.
        /// </summary>
        private static DataTable Table(params string[] columns)
        {
            var table = new DataTable();
            foreach (var column in columns)
            {
                table.Columns.Add(column);
            }
            return table;
        }

        [Fact]
        public void CompareDataTablesAllowsExtraSourceColumnsAndRefusesAMissingOne()
        {
            var master = Table("IDGReferenceNumber", "ProperShippingName");

            Assert.True(new StructurePolicy().CompareDataTables(master,
                Table("ProperShippingName", "IDGReferenceNumber", "Extra")));
            Assert.False(new StructurePolicy().CompareDataTables(master, Table("IDGReferenceNumber")));
        }
    }
}
