/*
 * Main screen showing the Worldship records (read through OdbcRepo) beside the records of a chosen
 * DGIS Access file (read through OleDbRepo), each in a list view whose columns are rebuilt from
 * the loaded table. A source file is only shown if StructurePolicy finds its first table matches
 * the master table, so the master list must be loaded first. Delete, append and clear-all act on
 * the selected rows through the repositories, then reload the lists and refresh which buttons are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Win32;
using Autofac;
using Talvovan.DgisWorldship.Repository;
using System.Threading;
using Talvovan.DgisWorldship.Properties;
using Talvovan.DgisWorldship.Models;


namespace Talvovan.DgisWorldship.Forms
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Path of the last source file passed to LoadSourceDB, reused by reloads and source
        /// deletes; null until a file is chosen, and stored before loading, so it keeps the path
        /// even when that load fails.
        /// </summary>
        private string _filename;

        public MainWindow()
        {
            InitializeComponent();
            // The window's own members become the binding source for its bindings.
            this.DataContext = this;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMasterDB();
            AdjustButtonState();
        }

        private void btnLoadDB_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                InitialDirectory = ConfigurationSetting.SourceDirectory,
                DefaultExt = ".mdb|.accdb",
                Filter = "Access 2000-2003 (*.mdb)|*.mdb|Access 2007 (*.accdb)|*accdb"
            };
            var result = dlg.ShowDialog();
            // Short-circuit: LoadSourceDB is not called if the dialog was cancelled, and the label
            // only changes when the file loads and passes the structure check; LoadSourceDB shows
            // its own errors otherwise.
            if ((result.HasValue && result.Value == true) && LoadSourceDB(dlg.FileName))
            {
                lblFileName.Content = "DGIS Database: " + dlg.FileName;
            }
        }

        private void LoadMasterDB()
        {
            try
            {

                // Only the first table of the returned DataSet is shown.
                var ds = App.Container.Resolve<OdbcRepo>().GetAll();
                if (ds.Tables.Count > 0)
                {

                    // Column 0 is the checkbox column; it is kept, everything else cleared, then
                    // re-added first so repeated loads don't stack columns. A table with 3 columns
                    // ends up with 4 grid columns.
                    var checkBoxColumn = _gridviewMaster.Columns[0];
                    _gridviewMaster.Columns.Clear();
                    _gridviewMaster.Columns.Add(checkBoxColumn);

                    foreach (DataColumn col in ds.Tables[0].Columns)
                    {
                        var gridColumn = new GridViewColumn();
                        gridColumn.DisplayMemberBinding = new Binding(col.ColumnName);
                        gridColumn.Header = col.ColumnName;
                        _gridviewMaster.Columns.Add(gridColumn);
                    }
                    // LoadSourceDB later reads this DataContext back as the master table to
                    // compare against.
                    listMasterDB.DataContext = ds.Tables[0];
                }
                else
                {
                    MessageBox.Show("No table was found.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                }
            }
            catch (Exception ex)
            {
                // On any failure the list keeps whatever it showed before.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Button states are refreshed whether the load succeeded or not.
            AdjustButtonState();
        }

        /// <summary>
        /// A null fileName reloads the last file; a given name replaces _filename. Returns true
        /// only when the file's first table matched the master structure and was put into the list.
        /// </summary>
        private bool LoadSourceDB(string fileName=null)
        {
            bool result = false;
            if (fileName == null) {
                fileName = _filename;
            }
            else {
                _filename = fileName;
            }
            // No file has ever been chosen, so there is nothing to reload and the list is left as
            // it is.
            if (_filename == null){
                return false;
            }
            try
            {
                // The path is handed to Autofac as a parameter named filename, giving a new repo
                // bound to that file on each call.
                var ds = App.Container.Resolve<OleDbRepo>(new NamedParameter("filename", fileName)).GetAll();
                if (ds.Tables.Count > 0)
                {

                    // On a mismatch the source list keeps its previous contents and the method
                    // returns false.
                    var identical = App.Container.Resolve<StructurePolicy>().CompareDataTables((DataTable)listMasterDB.DataContext, ds.Tables[0]);
                    if (!identical)
                    {
                        MessageBox.Show("DGIS and Worldship database have different structures.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        var checkBoxColumn = _gridviewSource.Columns[0];
                        _gridviewSource.Columns.Clear();
                        _gridviewSource.Columns.Add(checkBoxColumn);

                        foreach (DataColumn col in ds.Tables[0].Columns)
                        {
                            var gridColumn = new GridViewColumn();
                            gridColumn.DisplayMemberBinding = new Binding(col.ColumnName);

                            gridColumn.Header = col.ColumnName;
                            _gridviewSource.Columns.Add(gridColumn);
                        }

                        listSourceDB.DataContext = ds.Tables[0];
                        result = true;
                    }
                }
                else {
                    MessageBox.Show("No table was found", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs after success, mismatch or exception alike.
            AdjustButtonState();
            return result;
        }

        private void btnQuit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void chkSourceSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // SelectAll and UnselectAll raise SelectionChanged, which refreshes buttons too; the
            // call below also covers an already empty list.
            var isChecked = ((System.Windows.Controls.Primitives.ToggleButton)sender).IsChecked.Value;
            if (isChecked)
            {
                listSourceDB.SelectAll();
            }
            else
            {
                listSourceDB.UnselectAll();
            }
            AdjustButtonState();

        }

        private void chkMasterSelectAll_Click(object sender, RoutedEventArgs e)
        {

            var isChecked = ((System.Windows.Controls.Primitives.ToggleButton)sender).IsChecked.Value;
            if (isChecked)
            {
                listMasterDB.SelectAll();

            }
            else
            {
                listMasterDB.UnselectAll();
            }
            AdjustButtonState();
        }

        private void listSourceDB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AdjustButtonState();
        }

        private void listMasterDB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AdjustButtonState();
        }

        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
            var config = new ConfigWindow();
            // Owning window makes the dialog stay over the main window; ShowDialog blocks until it
            // closes.
            config.Owner = Window.GetWindow(this);
            config.ShowDialog();
            // Master list is reloaded after the dialog closes, whether the user saved or
            // cancelled.
            LoadMasterDB();

        }

        private void btnDeleteSelectedSourceDB_Click(object sender, RoutedEventArgs e)
        {
            var answer = MessageBox.Show("Delete selected item(s)?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);


            if (answer == MessageBoxResult.Yes)
            {

                try
                {

                    // The whole ListView is passed, so the repo works from its selected items
                    // against the file held in _filename.
                    App.Container.Resolve<OleDbRepo>(new NamedParameter("filename", _filename))
                        .Delete(listSourceDB);

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                }

                // Blocks the UI thread for one second; the reload below runs even when the delete
                // threw.
                System.Threading.Thread.Sleep(1000);

                LoadMasterDB();
                // Null argument reloads the same source file, which repeats the structure check.
                LoadSourceDB();

            }
            AdjustButtonState();
            // Select-all boxes are unchecked after every delete prompt, whether answered yes or
            // no.
            ClearSelectAll();
        }

        

        private void btnDeleteSelectedMasterDB_Click(object sender, RoutedEventArgs e)
        {
            var answer = MessageBox.Show("Delete selected item(s)?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (answer == MessageBoxResult.Yes)
            {
                try
                {

                    // Same flow as the source delete, but against the shared Worldship repo.
                    App.Container.Resolve<OdbcRepo>()
                        .Delete(listMasterDB);

                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
                System.Threading.Thread.Sleep(1000);

                LoadMasterDB();
                LoadSourceDB();

            }
            AdjustButtonState();
            ClearSelectAll();
        }

        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks whether any selected source row already exists in Worldship; the
                // UniqueColumn setting only names the key in the prompt text.
                var exists = App.Container.Resolve<OdbcRepo>().RecordExists(listSourceDB);
                if (exists)
                {
                    var answer =
                        MessageBox.Show(
                            string.Format("Worldship already has shipment records with your {0}(s). Do you wish to overwrite the existing records?",
                            DgisWorldship.Properties.Settings.Default.UniqueColumn),
                            string.Format("duplicate {0}",
                            DgisWorldship.Properties.Settings.Default.UniqueColumn), 
                            MessageBoxButton.YesNo, 
                            MessageBoxImage.Question);

                    if (answer == MessageBoxResult.Yes)
                    {
                        // Matching Worldship records are deleted first so the insert below
                        // replaces them.
                        App.Container.Resolve<OdbcRepo>()
                            .DeleteWithCondition(listSourceDB);
                    }
                    else {
                        // Leaves the try directly, so no reload, button refresh or checkbox reset
                        // happens on "No".
                        return;
                    }
                }


                // Column names come from the source table, which LoadSourceDB already found to
                // match the master structure.
                var cols = new List<string>();

                var table = (DataTable)listSourceDB.DataContext;
                foreach (DataColumn col in table.Columns)
                {
                    cols.Add(col.ColumnName);
                }

                App.Container.Resolve<OdbcRepo>()
                    .Insert(listSourceDB, cols);
                System.Threading.Thread.Sleep(1000);

                LoadMasterDB();
                LoadSourceDB();
            }
            catch (Exception ex)
            {
                // Covers the existence check, the overwrite delete, the insert and the reloads.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            AdjustButtonState();
            ClearSelectAll();
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            var answer = MessageBox.Show("Delete all the records in Worldship database?", "Clear Worldship database", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (answer == MessageBoxResult.Yes)
            {
                try
                {
                    App.Container.Resolve<OdbcRepo>()
                        .DeleteAll();
                    
                }
                catch (System.Data.Odbc.OdbcException ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                System.Threading.Thread.Sleep(1000);
                // Only the master list is reloaded; the source file is unchanged by a clear.
                LoadMasterDB();
            }
            AdjustButtonState();
            ClearSelectAll();
        }

        /// <summary>
        /// Append and source delete need a selected source row, master delete a selected master
        /// row, select-all boxes and clear-all need rows present. An empty master list disables
        /// clear-all and master select-all.
        /// </summary>
        private void AdjustButtonState()
        {
            try
            {
                btnAppend.IsEnabled = listSourceDB.SelectedItems.Count >0;
                chkMasterSelectAll.IsEnabled = listMasterDB.Items.Count>0;
                chkSourceSelectAll.IsEnabled = listSourceDB.Items.Count > 0;
                btnDeleteSelectedSourceDB.IsEnabled = listSourceDB.SelectedItems.Count > 0;
                btnDeleteSelectedMasterDB.IsEnabled = listMasterDB.SelectedItems.Count > 0;
                btnClearAll.IsEnabled = listMasterDB.Items.Count>0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Resets both select-all boxes without touching the lists' selections.
        /// </summary>
        private void ClearSelectAll()
        {
            try
            {
                chkMasterSelectAll.IsChecked = false;
                chkSourceSelectAll.IsChecked = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
