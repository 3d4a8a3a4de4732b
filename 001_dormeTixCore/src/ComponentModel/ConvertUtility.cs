/*
 * Parses and formats fixed-length lists of doubles written with the culture's list separator, for
 * converters of types built from several double values. ConvertDoubleListFromString splits the
 * text and converts each piece with the double TypeConverter, and it requires exactly nargs
 * pieces. ConvertDoubleListToObject does the reverse when the target is string. When the target is
 * InstanceDescriptor, it finds a constructor on sourceType that takes one double per value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Reflection;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>
    /// コンバートを補助するユーティリティクラス。
    /// </summary>
    public static class ConvertUtility {
        /// <summary>入力された引数のリストを数値タイプに変換する。</summary>
        /// <param name="context">型に関する状況情報を提供する ITypeDescriptorContext。</param>
        /// <param name="culture">変換に使用するカルチャを指定する CultureInfo。</param>
        /// <param name="value">入力テキスト文字列。</param>
        /// <param name="nargs">引数の数。</param>
        /// <param name="requiredForm">書式に合致しない場合のメッセージ中に使われる変換すべき内容のTIPS。</param>
        /// <returns>変換された数値タイプ。入力が空だった場合に null。</returns>
        /// <exception cref="ArgumentException">書式に合致しない場合の例外。</exception>
        public static double[] ConvertDoubleListFromString(ITypeDescriptorContext context, CultureInfo culture, string value, int nargs, string requiredForm) {
            // Text that is only whitespace returns null instead of throwing.
            var v = value.Trim();
            if (string.IsNullOrEmpty(v)) { return null; }

            // 区切り文字
            if (culture == null) { culture = CultureInfo.CurrentCulture; }
            // Only the first character of the list separator is used to split. With a comma,
            // "1,2,3" gives three pieces.
            var a = v.Split(culture.TextInfo.ListSeparator[0]);
            var args = new double[a.Length]; ;
            var c = TypeDescriptor.GetConverter(typeof(double)); // ここでは double 固定。

            for (var j = 0; j < args.Length; ++j) {
                // A piece that is not a number, including an empty piece from "1,,2", makes the
                // converter throw before the count is checked.
                args[j] = (double)c.ConvertFromString(context, culture, a[j]); // ここでは double 固定。
            }

            // The count is checked only after every piece has been converted. With nargs 3, the
            // text "1,2" gives two values and throws ArgumentException naming the text and
            // requiredForm.
            if (args.Length == nargs) { return args; }
            throw new ArgumentException(string.Format(Resources.TextParseFailedFormat, v, requiredForm));
        }

        /// <summary>
        /// 入力された数値タイプのリストを一般的表現に変換する。
        /// </summary>
        /// <param name="context">型に関する状況情報を提供する ITypeDescriptorContext。</param>
        /// <param name="culture">変換に使用するカルチャを指定する CultureInfo。</param>
        /// <param name="sourceType">変換する変数の型を表す Type。</param>
        /// <param name="destinationType">変換先の型を表す Type。</param>
        /// <param name="vals">文字列に変換するものをすこし汎用化したコンバーター関数を使う。数値タイプに制限している。</param>
        /// <returns>変換後のオブジェクト。</returns>
        public static object ConvertDoubleListToObject(ITypeDescriptorContext context, CultureInfo culture, Type sourceType, Type destinationType, params object[] vals) {            
            if (destinationType == typeof(string)) {
                if (culture == null) { culture = CultureInfo.CurrentCulture; }
                // A space is added after the separator, so the values 1 and 2.5 under a comma
                // culture become "1, 2.5".
                var sep = culture.TextInfo.ListSeparator + " ";

                var c = TypeDescriptor.GetConverter(typeof(double));   // ここでは double 固定などの制限あり。　上記のメソッドの対になる。
                var args = new string[vals.Length];

                for (var i = 0; i < vals.Length; ++i) {
                    args[i] = c.ConvertToString(context, culture, vals[i]); 
                }

                return string.Join(sep, args);
            } else if (destinationType == typeof(InstanceDescriptor)) {
                var ctypes = new System.Type[vals.Length];

                for (var i = 0; i < vals.Length; ++i) {
                    ctypes[i] = typeof(double);
                }

                // The constructor must take exactly as many double parameters as there are values;
                // three values look for (double, double, double).
                var ci = sourceType.GetConstructor(ctypes);
                if (ci != null) { return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, vals); }
            }
            // Any other destination type, and an InstanceDescriptor request with no matching
            // constructor, both end here with null instead of an exception.
            return null;
        }

    } // End of Class ************************************************
} // End of Namespace !
