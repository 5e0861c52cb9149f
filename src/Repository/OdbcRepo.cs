/*
 * Reads, deletes and inserts rows in one configured table through an ODBC data source named in
 * application settings. Each public method opens its own connection, runs text commands built from
 * format templates with positional "?" markers, and disposes the command and connection in a
 * finally block, so no connection is kept between calls. The ListBox-based methods treat the
 * selected items as DataRowView rows and read key or field values from them. DeleteWithCondition,
 * RecordExists and Insert size their markers with Placeholders and fill them with AddParameters,
 * and both must be given the same list so the counts match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Windows.Controls;
using Talvovan.DgisWorldship.Models;
using Talvovan.DgisWorldship.Properties;

namespace Talvovan.DgisWorldship.Repository
{
    public class OdbcRepo
    {
        /// <summary>
        /// {0} is the table and {1} the key column; only the key value goes through the single "?"
        /// parameter.
        /// </summary>
        private const string DeleteOneCommand = "DELETE FROM {0} WHERE {1} = ?";

        private const string DeleteAllCommand = "DELETE * FROM {0}";

        /// <summary>
        /// {2} takes the marker list from Placeholders, e.g. "?,?,?" for three keys.
        /// </summary>
        private const string DeleteInCommand = "DELETE FROM {0} WHERE {1} in ({2})";

        private const string RecordExistsCommand = "SELECT COUNT(*) FROM {0} WHERE {1} in ({2})";

        private const string InsertCommand = "INSERT INTO {0} ({1}) VALUES({2})";

        private readonly string _selectAllCommand = string.Format("SELECT * FROM {0}",
                                                                  ConfigurationSetting.DefaultTable);

        /// <summary>
        /// GetAll throws this text in place of the ODBC error; the original exception is not
        /// attached.
        /// </summary>
        private const string OdbcError = "The connection between this application and External Dangerous Goods table could not be established. \n \nPlease verify that the external Dangerous Goods database exists and that the ODBC HAZMAT system DSN is configured properly.";

        public string ConnectionString
        {
            // The DSN name comes from settings; user and password are left empty.
            get { return String.Format("DSN={0};Uid=;Pwd=;", Settings.Default.MasterDSN); }
        }

        /// <summary>
        /// Builds a comma-separated list of "?" markers, one per value but never fewer than one: 3
        /// gives "?,?,?" and 0 gives "?", so an IN list is never empty.
        /// </summary>
        private static string Placeholders(int count)
        {
            var marks = new List<string>();
            for (var i = 0; i < Math.Max(count, 1); i++)
            {
                marks.Add("?");
            }
            return String.Join(",", marks.ToArray());
        }

        private static void AddParameters(OdbcCommand command, List<string> values)
        {
            if (values.Count == 0)
            {
                command.Parameters.AddWithValue("@p0", String.Empty);
                return;
            }
            for (var i = 0; i < values.Count; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
        }

        /// <summary>
        /// Fills a DataSet with every row of the default table; the query text is fixed when the
        /// repo is constructed.
        /// </summary>
        public DataSet GetAll()
        {
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command=null;
            OdbcDataAdapter adapter=null;
            var data = new DataSet();

            try
            {
                connection.Open();                
                command = new OdbcCommand                              
                        {
                            Connection = connection, 
                            CommandText = _selectAllCommand, 
                            CommandType = CommandType.Text
                        };
                adapter = new OdbcDataAdapter(command);
                adapter.Fill(data);
            }
            catch(OdbcException)
            {
                // Any OdbcException becomes a plain Exception carrying OdbcError, so callers see
                // the setup hint instead of the driver message.
                throw new Exception(OdbcError);
            }
            finally
            {
                if (command != null) command.Dispose();
                if (adapter != null) adapter.Dispose();
                connection.Dispose();
            }

            return data;
        }

        /// <summary>
        /// Deletes records from Database
        /// </summary>
        public void Delete(ListBox items)
        {
            // create connection and command
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command = null;
            try
            {
                connection.Open();

                // One DELETE runs per selected row on the same open connection; an error stops the
                // loop at that row.
                foreach (DataRowView record in items.SelectedItems)
                {
                    // The key is read as a string from the unique column named in settings.
                    var value = Convert.ToString(record.Row[Settings.Default.UniqueColumn]);
                    var deleteText = String.Format(DeleteOneCommand, ConfigurationSetting.DefaultTable,
                                                     Settings.Default.UniqueColumn);
                    // Each pass disposes the previous command; the last one is disposed in the
                    // finally block.
                    if (command != null) command.Dispose();
                    command = new OdbcCommand(deleteText, connection);
                    command.Parameters.AddWithValue("@p0", value);
                    command.ExecuteNonQuery();
                }
            }
            catch (OdbcException ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null) command.Dispose();
                connection.Dispose();
            }

        }

        /// <summary>
        /// Removes every row of the default table in one statement with no parameters.
        /// </summary>
        public void DeleteAll()
        {
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command = null;
            try
            {
                connection.Open();
                command = new OdbcCommand(String.Format(DeleteAllCommand, ConfigurationSetting.DefaultTable),
                                          connection);
                command.ExecuteNonQuery();
            }
            catch (OdbcException ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null) command.Dispose();
                connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes all selected rows with one IN statement instead of one statement per row.
        /// </summary>
        public void DeleteWithCondition(ListBox items)
        {
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command = null;
            var ids = new List<string>();
            // Keys are gathered before the connection opens, so reading the selection does not
            // hold a connection.
            foreach (DataRowView record in items.SelectedItems)
            {
                ids.Add(Convert.ToString(record[Settings.Default.UniqueColumn]));
            }
            try
            {
                connection.Open();
                // The marker count follows ids.Count so that it lines up with the parameters
                // AddParameters binds below.
                var deleteText = String.Format(DeleteInCommand, ConfigurationSetting.DefaultTable,
                                               Settings.Default.UniqueColumn, Placeholders(ids.Count));
                command = new OdbcCommand(deleteText, connection);
                AddParameters(command, ids);
                command.ExecuteNonQuery();
            }
            catch (OdbcException ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null) command.Dispose();
                connection.Dispose();
            }            
        }

        /// <summary>
        /// Returns true if at least one selected key is present in the table: with two keys
        /// selected and one of them stored, COUNT(*) is 1 and the result is true.
        /// </summary>
        public bool RecordExists(ListBox items)
        {
            var result = false;
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command = null;
            var values = new List<string>();

            try
            {
                connection.Open();
                foreach (DataRowView record in items.SelectedItems)
                {
                    values.Add(Convert.ToString(record[Settings.Default.UniqueColumn]));
                }
                var recordExistsText = string.Format(RecordExistsCommand, ConfigurationSetting.DefaultTable,
                                               Settings.Default.UniqueColumn, Placeholders(values.Count));
                command = new OdbcCommand(recordExistsText, connection);
                AddParameters(command, values);
                result = (Convert.ToInt32(command.ExecuteScalar()) > 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null) command.Dispose();
                connection.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Inserts new records in the Database
        /// </summary>
        /// <param name="items">Elements to be inserted</param>
        /// <param name="fields">Database fields</param>
        public void Insert(ListBox items, List<string> fields)
        {
            // Reused across rows and cleared on each pass, so each INSERT gets only its own row's
            // values.
            var values = new List<string>();
            // create connection and command
            var connection = new OdbcConnection(ConnectionString);
            OdbcCommand command = null;

            try
            {
                connection.Open();

                foreach (DataRowView record in items.SelectedItems)
                {
                    values.Clear();
                    // Values are taken in fields order, which is also the column order in the
                    // statement, so each value stays with its column.
                    foreach (var fieldName in fields)
                    {
                        values.Add(Convert.ToString(record.Row[fieldName]));
                    }

                    // With fields ["A","B"] this gives "INSERT INTO table (A,B) VALUES(?,?)"; the
                    // text is rebuilt for each row even though it does not change between rows.
                    var insertText = String.Format(InsertCommand, ConfigurationSetting.DefaultTable,
                                                   String.Join(",", fields.ToArray()),
                                                   Placeholders(values.Count));
                    // The previous row's command is disposed before a new one replaces it; the
                    // finally block disposes the last.
                    if (command != null) command.Dispose();
                    command = new OdbcCommand(insertText, connection);
                    AddParameters(command, values);

                    command.ExecuteNonQuery();
                }
            }
            catch (OdbcException ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null) command.Dispose();
                connection.Dispose();
            }
        }
    }
}
