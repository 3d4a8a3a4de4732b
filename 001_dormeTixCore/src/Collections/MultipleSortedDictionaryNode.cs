/*
 * A tree node type for a sorted dictionary. A shared sentinel node stands in for missing children
 * and for the root's parent, so links are never null once the node sits in a tree. The internal
 * fields let the owning tree rewire links, recolour nodes and test for the sentinel. Next and
 * Previous find the in-order neighbour by walking only these links, and they return the sentinel
 * when there is none.
 */
#nullable enable

using System.Collections.Generic;

namespace dormeTix.Core.Collections
{
    /// <summary>
    /// Multiple SortedDictionary node
    /// </summary>
    public class MultipleSortedDictionaryNode<TKey, TValue>
    {
        /// <summary>
        /// Child and parent links; in a built tree each one points at a real node or at the nil
        /// sentinel.
        /// </summary>
        internal MultipleSortedDictionaryNode<TKey, TValue>? leftNode;
        internal MultipleSortedDictionaryNode<TKey, TValue>? rightNode;
        internal MultipleSortedDictionaryNode<TKey, TValue>? parentNode;
        internal Color color;
        /// <summary>
        /// True only for the sentinel; the traversals stop on this flag rather than on null.
        /// </summary>
        internal bool isNil;

        #region debug

        /// <summary>
        /// Gets key
        /// </summary>
        public TKey Key { get; private set; }

        /// <summary>
        /// Gets or sets value
        /// </summary>
        public TValue Value { get; set; }

        #endregion

        #region ctor
        /// <summary>
        /// The sentinel links to itself on every side and is black, so reading any link from it
        /// never yields null.
        /// </summary>
        internal MultipleSortedDictionaryNode()
        {
            // Nil node
            Key = default!;
            Value = default!;
            leftNode = this;
            rightNode = this;
            parentNode = this;
            color = Color.Black;
            isNil = true;
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public MultipleSortedDictionaryNode(TKey key, TValue value)
        {
            Key = key;
            Value = value;
            // Links start out null and color keeps its default of Red, the first enum member; the
            // owning tree must set them to nodes or the sentinel before Next or Previous run,
            // because both dereference these links.
            leftNode = null;
            rightNode = null;

            parentNode = null;
            isNil = false;
        }
        #endregion

        #region prop

        /// <summary>
        /// Gets next node
        /// </summary>
        /// <remarks>
        /// This node must be a non-NIL node
        /// </remarks>
        public MultipleSortedDictionaryNode<TKey, TValue> Next
        {
            // If there is a right subtree, the successor is its leftmost node; otherwise the walk
            // climbs while the node is a right child. With 2 at the root and children 1 and 3,
            // Next of 1 climbs one step and returns 2, while Next of 3 climbs past the root and
            // returns the sentinel.
            get
            {
                MultipleSortedDictionaryNode<TKey, TValue> node = this;
                MultipleSortedDictionaryNode<TKey, TValue> rightNode = node.rightNode!;

                if (!rightNode.isNil)
                {
                    do
                    {
                        node = rightNode;
                        rightNode = rightNode.leftNode!;
                    }
                    while (!rightNode.isNil);

                    return node;
                }

                MultipleSortedDictionaryNode<TKey, TValue> parentNode = node.parentNode!;

                while (!parentNode.isNil && node == parentNode.rightNode)
                {
                    node = parentNode;
                    parentNode = parentNode.parentNode!;
                }
                return parentNode;
            }
        }
        /// <summary>
        /// Gets previous node
        /// </summary>
        /// <remarks>
        /// This node must be a non-NIL node
        /// </remarks>
        public MultipleSortedDictionaryNode<TKey, TValue> Previous
        {
            // This mirrors Next: it takes the rightmost node of the left subtree, or else climbs
            // while the node is a left child. Previous of the smallest key therefore returns the
            // sentinel.
            get
            {
                MultipleSortedDictionaryNode<TKey, TValue> node = this;
                MultipleSortedDictionaryNode<TKey, TValue> leftNode = node.leftNode!;

                if (!leftNode.isNil)
                {
                    do
                    {
                        node = leftNode;
                        leftNode = leftNode.rightNode!;
                    }
                    while (!leftNode.isNil);

                    return node;
                }

                MultipleSortedDictionaryNode<TKey, TValue> parentNode = node.parentNode!;

                while (!parentNode.isNil && node == parentNode.leftNode)
                {
                    node = parentNode;
                    parentNode = parentNode.parentNode!;
                }

                return parentNode;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string that represents the current object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The sentinel's Key and Value are only defaults, so it prints a fixed marker instead.
            if (isNil)
                return "Nil";

            return $"Key={Key}, Value={Value}";
        }

        #endregion
    }
}
