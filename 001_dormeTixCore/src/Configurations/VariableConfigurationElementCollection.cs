/*
 * Gathers the variable elements of one scope under a required id. That id is also the key that
 * tells this collection apart from other scopes in a parent collection, and a variable given again
 * under the same name replaces the earlier one.
 */
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>スコープ1つ分の<see cref="VariableConfigurationElement"/>のコレクション。</summary>
    public class VariableConfigurationElementCollection : ConfigurationElementCollectionExtBase<VariableConfigurationElement> {
        /// <summary>初期化を行う。</summary>
        public VariableConfigurationElementCollection() {
            this.AddElementName = "variable";
            // A single space cannot be an XML element name, so no remove or clear element can be
            // written, and a scope only adds variables.
            this.RemoveElementName = " ";
            this.ClearElementName = " ";
        }

        /// <summary>スコープのIDを、コレクションの要素を一意に識別する Object として返す。</summary>
        public override object ElementKey { get { return this.Id; } }

        /// <summary>スコープのIDを取得する。</summary>
        [ConfigurationProperty("id", IsKey = true, IsRequired = true)]
        public string Id { get { return (string)this["id"]; } }

        /// <summary>同じ名前の変数は後のものに置き換える。</summary>
        protected override bool ThrowOnDuplicate { get { return false; } }
    }
}
