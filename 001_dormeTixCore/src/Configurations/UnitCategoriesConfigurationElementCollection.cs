/*
 * Collection of unit categories read from child elements named "category"; the clear and remove
 * tag names are set to a single space.
 */
using System.Configuration;

namespace dormeTix.Core.Configurations {
    [ConfigurationCollection(typeof(UnitCategoryConfigurationElement), AddItemName = "category", 
        ClearItemsName = " ", RemoveItemName = " ")]
    /// <summary>
    /// 単位の設定カテゴリ群のコンフィギュレーションコレクションクラス。
    /// </summary>
    public class UnitCategoriesConfigurationElementCollection : ConfigurationElementCollectionExtBase<UnitCategoryConfigurationElement> { }
}
