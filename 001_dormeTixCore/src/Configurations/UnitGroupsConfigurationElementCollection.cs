using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位グループのコンフィギュレーションクラス。
    /// </summary>
    [ConfigurationCollection(typeof(UnitGroupConfigurationElement), AddItemName = "group", ClearItemsName = " ", RemoveItemName = " ")]
    public class UnitGroupsConfigurationElementCollection : ConfigurationElementCollectionExtBase<UnitGroupConfigurationElement> { }
}
