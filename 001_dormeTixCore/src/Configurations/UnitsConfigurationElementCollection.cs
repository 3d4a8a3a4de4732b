using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// 単位の単位コンフィギュレーションコレクションクラス。
    /// </summary>
    [ConfigurationCollection(typeof(UnitConfigurationElement), AddItemName = "unit", ClearItemsName = " ", RemoveItemName = " ")]
    public class UnitsConfigurationElementCollection : ConfigurationElementCollectionBase<UnitConfigurationElement> { }
}
