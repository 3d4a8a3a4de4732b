/*
 * Reads one unit group from configuration: the required id and name attributes, and a list of unit
 * child elements that the base collection turns into UnitRefConfigurationElement items. Each unit
 * element refers to a unit rather than defining one.
 */
using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位グループのコンフィギュレーションクラス。所属する単位を unit 要素で参照する。
    /// </summary>
    public class UnitGroupConfigurationElement : ConfigurationElementCollectionExtBase<UnitRefConfigurationElement> {
        /// <summary>コンストラクタ。</summary>
        public UnitGroupConfigurationElement() {
            this.AddElementName = "unit";
            // A single space cannot be an XML element name, so the remove and clear forms cannot
            // be written in the configuration file.
            this.RemoveElementName = " ";
            this.ClearElementName = " ";
        }

        /// <summary>
        /// 単位グループのID。
        /// </summary>
        [ConfigurationProperty("id", DefaultValue = "", IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }

        /// <summary>
        /// 単位グループの名称。
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "", IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }
    }
}
