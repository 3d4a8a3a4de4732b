using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Types {
    /// <summary>
    /// 2つのnull許容参照を受け取りbool値を返すメソッドを参照します
    /// </summary>
    /// <typeparam name="T">比較する参照の型</typeparam>
    /// <param name="x">比較する参照</param>
    /// <param name="y">比較する参照</param>
    /// <returns>xとyが等価として評価する場合はtrue。それ以外はfalse。</returns>
    public delegate bool NullableEqualFunc<T>([AllowNull] T x, [AllowNull] T y);
}
