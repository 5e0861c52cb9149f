/*
 * Lets the user edit the DGIS database directory and the Worldship DSN, which are read from and
 * written back to the persisted settings through ConfigurationSetting. Loading fills the text
 * boxes. Save checks both fields, stores them and closes. Cancel closes without storing anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;
using Talvovan.DgisWorldship.Models;
using MessageBox = System.Windows.MessageBox;

namespace Talvovan.DgisWorldship.Forms
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window
    {
        public ConfigWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtSourcePath.Text = ConfigurationSetting.SourceDirectory;
            txtMasterDSN.Text = ConfigurationSetting.MasterDsn;
            lblVersion.Content = "version " + System.Windows.Forms.Application.ProductVersion;
        }

        private void btnSourcePath_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            var result = dialog.ShowDialog();
            // Compares the DialogResult enum's name, so Cancel or closing the dialog leaves the
            // current path untouched.
            if (result.ToString() == "OK")
            {
                    txtSourcePath.Text = dialog.SelectedPath;      
            }
            // Disposed only after SelectedPath has been copied into the text box.
            dialog.Dispose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Errors are appended rather than returned early, so every problem is listed in one
            // message box.
            string validationError = string.Empty;
            if (txtSourcePath.Text.Trim().Length == 0)
            {
                validationError += "DGIS database directory is required.\n";
            }            
            // Existence is only tested for a non-empty path, so an empty field yields just the
            // "required" message and not both.
            if (txtSourcePath.Text.Trim().Length != 0 && !Directory.Exists(txtSourcePath.Text.Trim()))
            {
                validationError += "Specified DGIS database directory is not valid.\n";
            }
            if (txtMasterDSN.Text.Trim().Length == 0)
            {
                validationError += "Worldship DSN is required.\n";
            }
            if (validationError.Length == 0)
            {
                // The stored values are trimmed, as validation checked them.
                ConfigurationSetting.SourceDirectory = txtSourcePath.Text.Trim();
                ConfigurationSetting.MasterDsn = txtMasterDSN.Text.Trim();
                // Without Save the new values would only live in memory for this run; Save writes
                // the user-scoped values so they load again next start.
                ConfigurationSetting.SaveSettings();
                MessageBox.Show("Settings has been saved.", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.Close();
            }
            else
            {
                MessageBox.Show(validationError, "Validation error(s)", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
