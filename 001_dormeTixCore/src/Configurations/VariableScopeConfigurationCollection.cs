/*
 * Default collection of the variable section, whose child elements, named "scope", each hold a
 * collection of variables.
 */
namespace dormeTix.Core.Configurations {
    /// <summary>任意の変数名変数を値を保持する設定コンフィグレーションの入れ子の設定コレクション。</summary>
    public class VariableScopeConfigurationCollection : ConfigurationElementCollectionExtBase<VariableConfigurationElementCollection> {
        /// <summary>初期化を行う。</summary>
        public VariableScopeConfigurationCollection() {
            this.AddElementName = "scope";
            // A single space cannot be an XML element name, so no remove or clear tag can match.
            this.RemoveElementName = " ";
            this.ClearElementName = " ";
        }
    }
}
