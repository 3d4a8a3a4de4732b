using System;
using System.Configuration;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// Represents a configuration element that holds a single value. (<see cref="System.String"/>型 基本型)
    /// </summary>
    public class StringConfigurationElement : CustomConfigurationElement {
        /// <summary>
        /// <see cref="Value"/> プロパティのための <see cref="ConfigurationProperty"/> 定義オブジェクト。
        /// </summary>
        private ConfigurationProperty propValue;

        /// <summary>
        /// 与えられた属性リストに基づき、プロパティ情報を初期化する。
        /// </summary>
        /// <param name="attributes">属性リスト。</param>
        public override void Init(object[] attributes) {
            // CreateNewElement や Deserialize が２回呼び出される可能性がある？ので一応とめておく
            if (this.Properties.Count > 0) { return; }

            // StringPropertyAttribute を探す。
            StringPropertyAttribute propAttr = null;
            // The first StringPropertyAttribute in the list is used; any later ones are ignored.
            for (int i = 0; i < attributes.Length; i++) {
                propAttr = attributes[i] as StringPropertyAttribute;
                if (propAttr != null) {
                    break;
                }
            }

            // Without the attribute there is no name or length limit to build from, so the element
            // cannot be read. The property is required, has no default, and is checked by
            // StringValidator with MinLength and MaxLength.
            if (propAttr == null) {
                throw new ConfigurationErrorsException(string.Format(Resources.AttributeN_Missing, nameof(StringPropertyAttribute)));
            } else {
                // プロパティ情報を作成。
                this.propValue = new ConfigurationProperty(
                                       propAttr.Name, typeof(string), null,
                                       null,
                                       new StringValidator(propAttr.MinLength, propAttr.MaxLength),
                                       ConfigurationPropertyOptions.IsRequired
                                       );

                // プロパティとして追加。
                this.Properties.Add(this.propValue);
            }
        }

        /// <summary>
        /// <see cref="Value"/> プロパティのための <see cref="ConfigurationProperty"/> 定義オブジェクトを返す。
        /// </summary>
        private ConfigurationProperty PropValue {
            get {
                // Only the Init call that added the property sets this field. When Init returned
                // early it is still null, so the single property is taken from Properties and
                // cached.
                if (this.propValue != null) { return this.propValue; }

                // フィールドが初期化されていない。どのみち一つしかないので最初のものを使ってしまう。
                foreach (ConfigurationProperty prop in this.Properties) {
                    this.propValue = prop;
                    return prop;
                }

                // プロパティがない。
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// 値を取得する。
        /// </summary>
        /// <returns><see cref="System.String"/></returns>
        public string Value {
            // Throws InvalidOperationException when Init never added a property.
            get { return (string)this[this.PropValue]; }
        }
    } // End of Class ************************************************
} // End of Namespace ********************************************************
