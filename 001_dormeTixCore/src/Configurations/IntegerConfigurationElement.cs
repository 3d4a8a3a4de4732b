using System.Configuration;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Configurations {
    /// <summary>
    /// Represents a configuration element that holds a single value. （<see cref="System.Int32"/>型, 基本型）
    /// </summary>
    public class IntegerConfigurationElement : CustomConfigurationElement {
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
            if (Properties.Count > 0) { return; }

            // IntegerPropertyAttribute を探す。
            IntegerPropertyAttribute propAttr = null;
            // The first IntegerPropertyAttribute in the list is used; any later ones are ignored.
            for (int i = 0; i < attributes.Length; i++) {
                propAttr = attributes[i] as IntegerPropertyAttribute;
                if (propAttr != null) {
                    break;
                }
            }

            // Without the attribute there is no name or range to build from, so the element cannot
            // be read. The property is required, has no default, and is checked by
            // IntegerValidator with the attribute's bounds, exclusivity and resolution.
            if (propAttr == null) {
                throw new ConfigurationErrorsException(string.Format(Resources.AttributeN_Missing, nameof(IntegerPropertyAttribute)));
            } else {
                // プロパティ情報を作成。
                propValue = new ConfigurationProperty(propAttr.Name, typeof(int), null, null
                    , new IntegerValidator(propAttr.MinValue, propAttr.MaxValue, propAttr.RangeIsExclusive, propAttr.Resolution),
                          ConfigurationPropertyOptions.IsRequired);

                // プロパティとして追加。
                Properties.Add(propValue);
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
                if (propValue != null) { return propValue; }

                // フィールドが初期化されていない。どのみち一つしかないので最初のものを使ってしまう。
                foreach (ConfigurationProperty prop in Properties) {
                    propValue = prop;
                    return prop;
                }

                // プロパティがない。
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// 値を取得する。
        /// </summary>
        /// <returns><see cref="System.Int32"/>。</returns>
        public int Value {
            // Throws InvalidOperationException when Init never added a property.
            get { return (int)this[this.PropValue]; }
        }
    } // End of Class ************************************************
} // End of Namespace ********************************************************
