/*
 * One unit with a required id, name, symbol and conversion factor, read as a "unit" child within a
 * category's units.
 */
using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位のコンフィギュレーションクラス。
    /// </summary>
    public class UnitConfigurationElement : ConfigurationElementBase {
        /// <summary>コレクションの要素を一意に識別する Object を取得します。</summary>
        /// <returns>このオブジェクトのインスタンス。</returns>
        public override object ElementKey {
            // The key is the element object itself, so units are not identified by their id
            // attribute within the collection.
            get { return this; }
        }
        /// <summary>
        /// 単位のID。
        /// </summary>
        [ConfigurationProperty("id", DefaultValue = "", IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }

        /// <summary>
        /// 単位の名称。
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "", IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>
        /// 単位のシンボル。
        /// </summary>
        [ConfigurationProperty("symbol", DefaultValue = "", IsRequired = true)]
        public string Symbol { get { return (string)this["symbol"]; } }

        /// <summary>
        /// 単位にかかる基準化するファクター(除算する)。
        /// </summary>
        [ConfigurationProperty("conversionFactor", DefaultValue = 1.0D, IsRequired = true)]
        public double ConversionFactor { get { return (double)this["conversionFactor"]; } }
    }
}
