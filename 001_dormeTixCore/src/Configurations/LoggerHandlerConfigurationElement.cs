/*
 * One handler of a logger, given as four strings: name, type, formatter and setting string.
 * Reading them as types or settings is left to the code that consumes this element.
 */
using System;
using System.Configuration;
using System.ComponentModel;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// ロガーハンドラの設定構成要素。
    /// </summary>
    public class LoggerHandlerConfigurationElement : ConfigurationElementBase {
        /// <summary>コレクションの要素を一意に識別する Object を取得します。</summary>
        /// <returns>このオブジェクトのインスタンス。</returns>
        public override object ElementKey {
            // The key is the element object itself, not any of its attributes, so no attribute
            // acts as the handler's identity.
            get { return this; }
        }

        /// <summary>ハンドラにつける名称。</summary>
        [ConfigurationProperty("name", DefaultValue="")]
        public string Name {
            get { return (string)this["name"]; }
        }

        /// <summary>ハンドラの型。</summary>
        [ConfigurationProperty("type", IsRequired = true, DefaultValue="")]
        public string Type {
            // Only the type attribute is marked required; the other attributes default to empty
            // strings.
            get { return (string)this["type"]; }
        }

        /// <summary>フォーマッターの型。</summary>
        [ConfigurationProperty("formatter", DefaultValue="")]
        public string Formatter {
            get { return (string)this["formatter"]; }
        }

        /// <summary>ハンドラ設定オブジェクトをコンストラクタで設定するための文字列。</summary>
        [ConfigurationProperty("settingString", DefaultValue="")]
        public string SettingString {
            // The setting string is returned as raw text; any parsing happens outside this
            // element.
            get { return (string)this["settingString"]; }
        }
    }
}
