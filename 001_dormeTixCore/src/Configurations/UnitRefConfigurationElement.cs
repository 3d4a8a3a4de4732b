/*
 * A reference to a unit, which holds only that unit's id.
 */
using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位参照要素コンフィギュレーションクラス。
    /// </summary>
    public class UnitRefConfigurationElement : ConfigurationElementBase {
        /// <summary>コレクションの要素を一意に識別する Object を取得します。</summary>
        /// <returns>このオブジェクトのインスタンス。</returns>
        public override object ElementKey {
            // The key is the element object itself, not the referenced id.
            get { return this; }
        }
        /// <summary>
        /// 単位のID。
        /// </summary>
        [ConfigurationProperty("id", DefaultValue = "", IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }
    }
}
