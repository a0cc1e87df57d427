/*
 * Three user-scoped string settings, each empty by default, reached through one shared instance;
 * ApplicationSettingsBase keeps the values per user and writes them only when Save is called.
 */
using System;
using System.Configuration;

namespace WpfApp1.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// locked.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public String ipSaved
        {
            get { return (String)this[nameof(ipSaved)]; }
            set { this[nameof(ipSaved)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public String ipBanned
        {
            get { return (String)this[nameof(ipBanned)]; }
            set { this[nameof(ipBanned)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public String userLogin
        {
            get { return (String)this[nameof(userLogin)]; }
            set { this[nameof(userLogin)] = value; }
        }
    }
}
