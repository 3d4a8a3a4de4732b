using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Types {
    /// <summary>
    /// null許容参照を受け取りbool値を返すメソッドを参照します
    /// </summary>
    /// <typeparam name="T">参照の型</typeparam>
    /// <param name="obj">null許容参照</param>
    /// <returns>条件に指定したオブジェクトを見つけた場合はtrue。それ以外はfalse。</returns>
    public delegate bool NullablePredicateFunc<T>([AllowNull] T obj);
}
