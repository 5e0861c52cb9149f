/*
 * Static pass-through over the generated Settings.Default: directory and DSN can be read and
 * changed, while connection string, default table and unique column are read-only. Setters only
 * change in-memory values until SaveSettings writes them to the user settings store.
 */
using Talvovan.DgisWorldship.Properties;

namespace Talvovan.DgisWorldship.Models
{
    public static class ConfigurationSetting
    {

        public static string SourceDirectory
        {
            get
            {
                return Properties.Settings.Default.SourceDBPath;
            }
            set
            {
                Properties.Settings.Default.SourceDBPath = value;
            }
        }
        public static string MasterDsn
        {
            get
            {
                return Properties.Settings.Default.MasterDSN;
            }
            set
            {
                Properties.Settings.Default.MasterDSN = value;
            }
        }
        /// <summary>
        /// Its default value holds a {0} placeholder where the Access file path goes.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return Properties.Settings.Default.ConnectionString;
            }
        }
        public static string DefaultTable
        {
            get
            {
                return Properties.Settings.Default.DefaultTable;
            }
        }
        public static string UniqueColumn
        {
            get
            {
                return Properties.Settings.Default.UniqueColumn;
            }
        }

        /// <summary>
        /// Persists only user-scoped values; application-scoped ones have no setter here.
        /// </summary>
        public static void SaveSettings() {
            Properties.Settings.Default.Save();
        }
        
       
    }
}
