using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// Loggerの設定を行うための、コンフィグレーションセクション定義。
    /// </summary>
    public class LoggerConfigurationSection : ConfigurationSection {
        /// <summary>
        /// ロガー。
        /// </summary>
        [ConfigurationProperty("loggers")]
        [ConfigurationCollection(typeof(LoggerConfigurationElement), AddItemName ="logger",
            ClearItemsName = " ", RemoveItemName = " ")]
        public LoggersConfigurationElementCollection Loggers { get { return (LoggersConfigurationElementCollection)this["loggers"]; } }
    }
}
