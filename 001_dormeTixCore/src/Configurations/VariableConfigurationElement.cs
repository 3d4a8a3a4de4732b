using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>任意の変数名変数を値を保持する設定コンフィグレーション。</summary>
    public class VariableConfigurationElement : ConfigurationElementBase {

        /// <summary>コレクションの要素を一意に識別する Object を取得する。</summary>
        /// <returns>コレクションの要素を一意に識別する Object。</returns>
        public override object ElementKey { get { return this.Name; } }

        /// <summary>変数の名前を取得する。</summary>
        [ConfigurationProperty("name", DefaultValue = "", IsRequired = true)]
        public string Name { get { return (string)this["name"]; } }

        /// <summary>変数の値を取得する。</summary>
        [ConfigurationProperty("value", DefaultValue = "", IsRequired = true)]
        public string Value { get { return (string)this["value"]; } }
    }
}
