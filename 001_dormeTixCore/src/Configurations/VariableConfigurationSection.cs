/*
 * Configuration section whose default collection holds scope elements, each a collection of name
 * and value variables. GetScope returns one scope by its id.
 */
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>任意の変数名変数を値を保持する設定コンフィグレーション。</summary>
    public class VariableConfigurationSection : ConfigurationSectionBase {
        /// <summary>変数要素の<see cref="VariableConfigurationElement"/>を格納する<see cref="VariableConfigurationElementCollection"/>を格納するための
        /// <see cref="VariableScopeConfigurationCollection"/>のデフォルトコレクションを取得する。</summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public VariableScopeConfigurationCollection Variables { get { return (VariableScopeConfigurationCollection)this[""]; } }

        /// <summary>指定された子要素名の<see cref="VariableConfigurationElementCollection"/>を取得する。</summary>
        /// <param name="scopeId">名前。</param>
        /// <returns>変数名と値を持つコレクション。</returns>
        public VariableConfigurationElementCollection GetScope(string scopeId) {
            // The lookup is handed to GetChildElement of the scope collection.
            return this.Variables.GetChildElement(scopeId);
        }
    }
}
