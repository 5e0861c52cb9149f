/*
 * Reads and deletes rows in the configured default table through OLE DB, against a file given at
 * construction. The file path is placed into the configured connection string template each time
 * ConnectionString is read. Each method opens and disposes its own connection, so nothing stays
 * open between calls. Delete runs one parameterised statement per row selected in a ListBox.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Controls;
using Talvovan.DgisWorldship.Models;
using Talvovan.DgisWorldship.Properties;

namespace Talvovan.DgisWorldship.Repository
{
    public class OleDbRepo
    {
        private const string DeleteOneCommand = "DELETE FROM {0} WHERE {1} = ?";
        
        /// <summary>
        /// Set once in the constructor and substituted for {0} in the connection string template.
        /// </summary>
        private readonly string _filename;

        private readonly string _selectAllCommand = string.Format("SELECT * FROM {0}",ConfigurationSetting.DefaultTable);

        public OleDbRepo(string filename)
        {
            _filename = filename;
        }

        public string ConnectionString
        {
            get { return String.Format(ConfigurationSetting.ConnectionString, _filename); }
        }

        /// <summary>
        /// Fills a DataSet with every row of the default table; an OleDbException is rethrown as
        /// is, whereas OdbcRepo.GetAll replaces its message.
        /// </summary>
        public DataSet GetAll()
        {
            var connection = new OleDbConnection(ConnectionString);
            OleDbCommand command=null;
            OleDbDataAdapter adapter = null;
            var data = new DataSet();

            try
            {
                connection.Open();
                command = new OleDbCommand
                {
                    Connection = connection,
                    CommandText = _selectAllCommand,
                    CommandType = CommandType.Text
                };

                adapter = new OleDbDataAdapter(command);
                adapter.Fill(data);
            }
            catch (OleDbException ex)
            {
                throw ex;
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
            var connection = new OleDbConnection(ConnectionString);
            OleDbCommand command = null;
            try
            {
                connection.Open();

                // Selected items are DataRowView rows; the key comes from the settings' unique
                // column and is bound by position, since OLE DB ignores the "@p0" name for "?"
                // markers.
                foreach (DataRowView record in items.SelectedItems)
                {
                    var value = Convert.ToString(record.Row[Settings.Default.UniqueColumn]);
                    var deleteText = String.Format(DeleteOneCommand, ConfigurationSetting.DefaultTable,
                                                     Settings.Default.UniqueColumn);
                    // Each pass disposes the previous command; the last one is disposed in the
                    // finally block.
                    if (command != null) command.Dispose();
                    command = new OleDbCommand()
                    {
                        Connection = connection,
                        CommandText = deleteText,
                        CommandType = CommandType.Text
                    };
                    command.Parameters.AddWithValue("@p0", value);
                    command.ExecuteNonQuery();
                }
            }
            catch (OleDbException ex)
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
