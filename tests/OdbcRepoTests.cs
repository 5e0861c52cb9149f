/*
 * Tests that run against the ODBC data source named in settings. The first test rebuilds
 * UPSWorldShipDG with two rows over a direct connection on the repo's own connection string, then
 * checks that GetAll returns both rows. The second test points ConfigurationSetting.MasterDsn at a
 * name that does not exist and expects an Exception whose message names the HAZMAT DSN. MasterDsn
 * is static state shared by every test, so that test restores it afterwards.
 */
using System;
using System.Data.Odbc;
using Talvovan.DgisWorldship.Models;
using Talvovan.DgisWorldship.Repository;
using Xunit;

namespace Talvovan.DgisWorldship.Tests
{
    /// <summary>
    /// The Worldship list, read through the DSN that settings name (stubs/odbc.ini in the tests).
    /// </summary>
    public class OdbcRepoTests
    {
        [Fact]
        public void GetAllReturnsTheWorldshipRows()
        {
            var repo = new OdbcRepo();
            using (var connection = new OdbcConnection(repo.ConnectionString))
            {
                connection.Open();
                // Dropping the table first lets the test run again on a DSN that still holds the
                // table from an earlier run.
                new OdbcCommand("DROP TABLE IF EXISTS UPSWorldShipDG", connection).ExecuteNonQuery();
                new OdbcCommand("CREATE TABLE UPSWorldShipDG (IDGReferenceNumber TEXT, ProperShippingName TEXT)",
                                connection).ExecuteNonQuery();
                foreach (var key in new[] { "R1", "R2" })
                {
                    // ODBC binds ? markers by position, so values match the order they are added,
                    // not the @p0/@p1 names.
                    var insert = new OdbcCommand("INSERT INTO UPSWorldShipDG VALUES (?, ?)", connection);
                    insert.Parameters.AddWithValue("@p0", key);
                    insert.Parameters.AddWithValue("@p1", "Lithium batteries " + key);
                    insert.ExecuteNonQuery();
                }
            }

            // The using block has already closed the setup connection, so GetAll reads through a
            // connection it opens itself.
            var table = repo.GetAll().Tables[0];

            Assert.Equal(2, table.Rows.Count);
            // Index 1 expects R2, the second key inserted, so this also checks that rows come back
            // in insert order.
            Assert.Equal("Lithium batteries R2", table.Rows[1]["ProperShippingName"]);
        }

        [Fact]
        public void GetAllWithAnUnknownDsnTellsTheUserToCheckTheHazmatDsn()
        {
            var saved = ConfigurationSetting.MasterDsn;
            try
            {
                ConfigurationSetting.MasterDsn = "NO_SUCH_DSN";
                var error = Assert.Throws<Exception>(() => new OdbcRepo().GetAll());
                Assert.Contains("ODBC HAZMAT system DSN", error.Message);
            }
            finally
            {
                // Restoring in finally keeps the bad DSN from reaching other tests even when an
                // assertion fails.
                ConfigurationSetting.MasterDsn = saved;
            }
        }
    }
}
