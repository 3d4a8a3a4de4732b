/*
 * One unit category with a required id and name. Its units are read from "unit" children of
 * "units", and its groups from "group" children of "groups".
 */
using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位の設定カテゴリコンフィギュレーションクラス。
    /// </summary>
    public class UnitCategoryConfigurationElement : ConfigurationElementBase {
        /// <summary>コレクションの要素を一意に識別する Object を取得します。</summary>
        /// <returns>このオブジェクトのインスタンス。</returns>
        public override object ElementKey {
            // The key is the element object itself, not its id, so categories are not identified
            // by id within their collection.
            get { return this; }
        }

        /// <summary>
        /// ユニットカテゴリのID。
        /// </summary>
        [ConfigurationProperty("id", DefaultValue = "", IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }  // プロパティ

        /// <summary>
        /// ユニットカテゴリの名称。
        /// </summary>
        [ConfigurationProperty("name", DefaultValue = "", IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }  // プロパティ

        /// <summary>
        /// 所属する単位群。
        /// </summary>
        [ConfigurationProperty("units")]
        [ConfigurationCollection(typeof(UnitConfigurationElement), AddItemName = "unit", ClearItemsName = " ", RemoveItemName = " ")]
        public UnitsConfigurationElementCollection Units { get { return (UnitsConfigurationElementCollection)this["units"]; } }

        /// <summary>
        /// 所属するグループ群。
        /// </summary>
        [ConfigurationProperty("groups")]
        [ConfigurationCollection(typeof(UnitGroupConfigurationElement), AddItemName = "group", ClearItemsName = " ", RemoveItemName = " ")]
        public UnitGroupsConfigurationElementCollection Groups { get { return (UnitGroupsConfigurationElementCollection)this["groups"]; } }
    }
}
