/*
 * One logger entry, identified by its id attribute, that holds its handlers as child elements
 * named "handler".
 */
using System;
using System.Configuration;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// ロガーの設定構成要素。
    /// </summary>
    public class LoggerConfigurationElement : ConfigurationElementCollectionExtBase<LoggerHandlerConfigurationElement> {
        /// <summary>コンストラクタ。</summary>
        public LoggerConfigurationElement() {
            this.AddElementName = "handler";
        }

        /// <summary>コレクションの要素を一意に識別する Object を取得します。</summary>
        /// <returns>ロガーのキー。</returns>
        public override object ElementKey {
            // The collection identifies loggers by this id; if the id attribute is left out, the
            // id is "appLog".
            get { return this.ID; }
        }

        /// <summary>
        /// ロガーのキー。
        /// </summary>
        [ConfigurationProperty("id", DefaultValue = "appLog")]
        public string ID {
            get { return (string)this["id"]; }
        }
    }
}
