/*
 * Reads the application's settings section from the .NET configuration system: a required
 * authentication URI plus an optional object id and mail address.
 */
using dormeTix.Core.Configurations;
using System;
using System.Configuration;

namespace DioVISTAMgrLib.Configurations {
    public class AppConfigurationSection : ConfigurationSectionBase {
        [ConfigurationProperty("authUri", IsRequired = true)]
        public string AuthUri => (string)this["authUri"];

        [ConfigurationProperty("oid")]
        public string ObjectId => (string)this["oid"];

        [ConfigurationProperty("email")]
        public string MailAddress => (string)this["email"];

        /// <summary>
        /// Returns the section only when it is present in the configuration. A missing section or
        /// any read error is logged and yields a new, empty section instead of an exception.
        /// </summary>
        public static AppConfigurationSection Load(string sectionName = "appConfig") {
            try {
                var section = (AppConfigurationSection?) ConfigurationManager.GetSection(sectionName);
                if (section?.ElementInformation.IsPresent == true) {
                    return section;
                } else {
                    IO.Loggers.AppLog.Error(sectionName + " が設定されていません。");
                }
            } catch (Exception err) {
                IO.Loggers.AppLog.Error(err);
            }
            return new AppConfigurationSection();
        }
    }
}
