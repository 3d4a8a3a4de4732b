using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// ID を持つ設定値を取得するための設定構成要素クラス。
    /// </summary>
    public class StringIdConfigurationElement : ConfigurationElementBase {
        /// <summary>コレクションの要素を一意に識別する Object を取得する。</summary>
        /// <returns>ID。</returns>
        public override object ElementKey {
            // Elements are keyed by Id. The id attribute is required, so every element must write
            // one.
            get { return this.Id; }
        }

        /// <summary>
        /// ID を取得する。
        /// </summary>
        [ConfigurationProperty("id", IsRequired = true, DefaultValue = "")]
        public string Id {
            get { return (string)this["id"]; }
        }
    }
}
