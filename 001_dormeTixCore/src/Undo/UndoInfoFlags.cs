using System;

namespace dormeTix.Core.Undo {
    /// <summary>
    /// Bit flags, so one item can be both Modified and Cluster (0x03).
    /// </summary>
    [Flags]
    internal enum UndoInfoFlags {
        /// <summary>
        /// アイテムが変更された
        /// </summary>
        Modified = 0x01,

        /// <summary>
        /// クラスタの最後のアイテム
        /// </summary>
        Cluster = 0x02,
    }
}
