using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位設定セクションのコンフィギュレーションクラス。
    /// </summary>
    public class UnitConfigurationSection : ConfigurationSection {
        /// <summary>
        /// 単位。
        /// </summary>
        [ConfigurationProperty("categories")]
        public UnitCategoriesConfigurationElementCollection Categories { get { return (UnitCategoriesConfigurationElementCollection)this["categories"]; } }
    }
}
