/*
 * Stores key/value nodes in a red-black tree ordered by an IComparer, allows any number of nodes
 * with the same key, and returns the node objects themselves so callers can later remove them,
 * walk them in order through Next, or search around a key. One sentinel node stands in for every
 * empty child link and also heads the tree: its leftNode is the root, and it is returned as Last,
 * the position after the final node. Add and Remove first relink nodes as in a plain binary search
 * tree, then restore the colour rules by recolouring and Rotate. Verify rechecks both key order
 * and black balance.
 */
using dormeTix.Core.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace dormeTix.Core.Collections
{
    public class MultipleSortedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Names the child link a step works on. Opposite relies on the values being 0 and 1.
        /// </summary>
        private enum Direction { Left = 0, Right = 1 };

        private readonly IComparer<TKey> comparer;
        /// <summary>
        /// Sentinel shared by all leaves and acting as the root's parent. Its leftNode is the root,
        /// so an empty tree is one whose sentinel points at itself.
        /// </summary>
        private readonly MultipleSortedDictionaryNode<TKey, TValue> nil;

        public MultipleSortedDictionary() : this(Comparer<TKey>.Default) { }
        public MultipleSortedDictionary(IComparer<TKey> comparer)
        {
            this.comparer = comparer;
            nil = new MultipleSortedDictionaryNode<TKey, TValue>();
        }

        public bool Empty => ReferenceEquals(nil.leftNode, nil);
        /// <summary>
        /// Leftmost node, which holds the smallest key. On an empty tree this is the sentinel, not
        /// null.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> First
        {
            get
            {
                MultipleSortedDictionaryNode<TKey, TValue> p = nil.leftNode;
                if (!p.isNil)
                {
                    for (MultipleSortedDictionaryNode<TKey, TValue> l = p.leftNode; !l.isNil;)
                    {
                        p = l; l = p.leftNode;
                    }
                }
                return p;
            }
        }
        /// <summary>
        /// The sentinel serves as the end position, so a walk from First stops at a node whose
        /// isNil is true.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> Last => nil;
        /// <summary>
        /// Rightmost node, the final one in key order, or the sentinel when the tree is empty.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> Tail
        {
            get
            {
                MultipleSortedDictionaryNode<TKey, TValue> p = nil.leftNode;
                if (!p.isNil)
                {
                    for (MultipleSortedDictionaryNode<TKey, TValue> r = p.rightNode; !r.isNil;)
                    {
                        p = r; r = p.rightNode;
                    }
                }
                return p;
            }
        }

        private static MultipleSortedDictionaryNode<TKey, TValue> LinkOf(MultipleSortedDictionaryNode<TKey, TValue> p, Direction direction)
            => direction == Direction.Left ? p.leftNode : p.rightNode;

        /// <summary>
        /// Keep the returned node in order to remove it later.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> Add(TKey key, TValue value)
        {
            var newNode = new MultipleSortedDictionaryNode<TKey, TValue>(key, value);
            Add(newNode);
            return newNode;
        }
        public void Add(MultipleSortedDictionaryNode<TKey, TValue> node)
        {
            if (node is null)
                throw new ArgumentNullException(nameof(node));
            // A node counts as attached while leftNode is set. Remove resets it to null, so a
            // removed node can be added again.
            if (!(node.leftNode is null))
                throw new InvalidOperationException(Resources.MultipleSortedDictionaryNodeAlreadyAttached);

            //Rebalance after-process, based on "Red-Black Tree"(Wikipedia)
            //node : newNode(x)

            //search appropriate place: parentNode
            var currentNode = nil.leftNode;
            // parentNode starts at the sentinel and isLess starts true, so in an empty tree the
            // new node is chained as the sentinel's left child and becomes the root.
            var parentNode = nil;
            bool isLess = true;
            while (!currentNode.isNil)
            {
                // An equal key is not less and goes right, so a new node lands after existing
                // nodes with the same key. If A and then B are added with key 2, an in-order walk
                // yields A, then B.
                isLess = comparer.Compare(node.Key, currentNode.Key) < 0;

                parentNode = currentNode;
                currentNode = isLess 
                    ? currentNode.leftNode : currentNode.rightNode;
            }

            //append
            if (isLess)
                ChainLeft(parentNode, node);
            else
                ChainRight(parentNode, node);

            // New nodes start red with sentinel children. This leaves every path's black count
            // unchanged, so only a red parent can break the rules.
            node.leftNode = node.rightNode = nil;
            node.color = Color.Red;

            //rebalance
            while (parentNode.color == Color.Red)
            {
                //g: grandParentNode
                var grandParentNode = parentNode.parentNode;
                // direction names the uncle's side. When the parent is the grandparent's left
                // child, the uncle is on the right, and the reverse.
                var direction = parentNode == grandParentNode.leftNode ? Direction.Right : Direction.Left;

                //u:uncleNode
                var uncleNode = LinkOf(grandParentNode, direction);

                //CaseA:
                if (uncleNode.color == Color.Red)
                {
                    // With a red uncle, the grandparent's black moves down to parent and uncle.
                    // The grandparent turns red and may now have a red parent, so the check
                    // repeats two levels up.
                    parentNode.color = Color.Black;
                    uncleNode.color = Color.Black;
                    grandParentNode.color = Color.Red;

                    node = grandParentNode;
                    parentNode = node.parentNode;
                    continue; // => while
                }

                //CaseB:
                if (node == LinkOf(parentNode, direction))
                {
                    // If the node is the inner grandchild (on the uncle's side of its parent),
                    // rotating lifts it above its parent. The final rotation then sees an outer
                    // grandchild, and the lifted node takes over the parent's role.
                    Rotate(parentNode, direction);
                    parentNode = node;
                }
                parentNode.color = Color.Black;

                //CaseC:
                grandParentNode.color = Color.Red;
                // Lifting the parent above the now red grandparent leaves a black top with two red
                // children, which ends the loop.
                Rotate(grandParentNode, Opposite(direction));

                break;
            }
            // The root is set black on every Add, which also covers Case A climbing all the way to
            // a red root.
            nil.leftNode.color = Color.Black;
        }
        /// <summary>
        /// Unlinks a node of this tree, such as one returned by Add, First or Find, and then
        /// rebalances.
        /// </summary>
        public void Remove(MultipleSortedDictionaryNode<TKey, TValue> p)
        {
            //Rebalance after-process, based on "Red-Black Tree"(Wikipedia)
            if (p is null)
                throw new ArgumentNullException(nameof(p));
            if (p.isNil)
                throw new InvalidOperationException(Resources.CannotDeleteNilNode);

            //to adjust later
            var pParent = p.parentNode;

            MultipleSortedDictionaryNode<TKey, TValue> child;
            Color removedColor;

            //If p has both a left and a right child,
            if (!p.leftNode.isNil && !p.rightNode.isNil)
            {
                //Simulate "Copy in p the value from the smallest node"
                //  like a procedure you'd use for a regular binary search tree

                var next = p.Next;               //copy source
                // With two children, the node reached through Next is the leftmost node of p's
                // right subtree and has no left child, so it is unlinked by raising its right
                // child. It then takes p's place and colour. Relinking rather than copying keys
                // keeps every other node, and any reference a caller holds to it, valid.
                var nextParent = next.parentNode;
                // child may be the sentinel. The Chain calls still set its parentNode, and the
                // rebalance loop reads that to find where the removal happened.
                child = next.rightNode;              //so-called one child

                //1. Remove "Next" from tree(= copy destination)
                if (nextParent.leftNode == next)
                    ChainLeft(nextParent, child);
                else
                    ChainRight(nextParent, child);

                //2. Move p to where "Next" existed
                Chain(next, p.leftNode, p.rightNode);
                // When p is the root, pParent is the sentinel and p is its left child, so the
                // moved node becomes the new root.
                if (pParent.leftNode == p)
                    ChainLeft(pParent, next);
                else
                    ChainRight(pParent, next);

                // The colour actually lost is the one from the moved node's old position, because
                // that node inherits p's colour.
                removedColor = next.color;
                next.color = p.color; //handover
            }
            else
            {
                //skip copy and just link parent to child if p has only one child
                child = p.leftNode.isNil ? p.rightNode : p.leftNode;

                //Move p to another place(p = child)
                if (pParent.leftNode == p)
                    ChainLeft(pParent, child);
                else
                    ChainRight(pParent, child);

                // With at most one child, p itself leaves the tree and its colour is the one lost.
                removedColor = p.color;
            }
            // Null links mark p as detached, which Add checks before accepting a node again.
            p.leftNode = p.rightNode = null;

            //rebalance
            if (removedColor == Color.Black)
            {
                // Losing a red node changes no black count. For a black one, the root is made red
                // for now so the loop stops on reaching it, and it is set back to black
                // afterwards.
                nil.leftNode.color = Color.Red;

                // child's side is short by one black. Each pass either fixes this locally and
                // breaks, or moves the shortfall up one level.
                while (child.color == Color.Black) //Root node is Red
                {
                    pParent = child.parentNode;
                    // direction is the sibling's side of the parent.
                    var direction = child == pParent.leftNode ? Direction.Right : Direction.Left;

                    var brotherNode = LinkOf(pParent, direction);

                    // A red sibling is rotated above the parent and recoloured, so the new sibling
                    // is black and the cases below apply.
                    if (brotherNode.color == Color.Red)
                    {
                        brotherNode.color = Color.Black;
                        pParent.color = Color.Red;
                        Rotate(pParent, direction);
                        brotherNode = LinkOf(pParent, direction);
                    }
                    // A black sibling with two black children turns red, shortening its side too,
                    // and the shortfall moves up to the parent. A red parent ends the loop and is
                    // blackened after it.
                    if (brotherNode.leftNode.color == Color.Black && brotherNode.rightNode.color == Color.Black)
                    {
                        brotherNode.color = Color.Red;
                        child = pParent;
                        continue;
                    }

                    // When the far nephew (on the sibling's own side) is black, the near one is
                    // rotated up to be the sibling, which makes the far nephew red.
                    if (LinkOf(brotherNode, direction).color == Color.Black)
                    {
                        var oppositeDirection = Opposite(direction);
                        LinkOf(brotherNode, oppositeDirection).color = Color.Black;
                        brotherNode.color = Color.Red;
                        Rotate(brotherNode, oppositeDirection);
                        brotherNode = LinkOf(pParent, direction);
                    }
                    // Rotating the parent toward the short side and recolouring adds one black
                    // there without changing the other side, so the loop ends.
                    brotherNode.color = pParent.color;
                    LinkOf(brotherNode, direction).color = Color.Black;
                    pParent.color = Color.Black;
                    Rotate(pParent, direction);
                    break;
                }
                child.color = Color.Black;
                nil.leftNode.color = Color.Black;
            }
        }
        /// <summary>
        /// Removes nodes from first up to but not including last. Next is read before each Remove,
        /// and because Remove relinks rather than copies, the saved node stays valid.
        /// </summary>
        public void RemoveRange(MultipleSortedDictionaryNode<TKey, TValue> first, MultipleSortedDictionaryNode<TKey, TValue> last)
        {
            if (first is null)
                throw new ArgumentNullException(nameof(first));
            if (last is null)
                throw new ArgumentNullException(nameof(last));

            while (!ReferenceEquals(first, last))
            {
                var next = first.Next;
                Remove(first);
                first = next;
            }
        }

        /// <summary>
        /// Returns one node with an equal key, not necessarily the first among duplicates, or null
        /// when no key matches.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> Find(TKey key)
        {
            MultipleSortedDictionaryNode<TKey, TValue> p = nil.leftNode;
            while (!p.isNil)
            {
                int compareResult = comparer.Compare(key, p.Key);
                if (compareResult == 0)
                    return p;
                p = compareResult < 0 ? p.leftNode : p.rightNode;
            }
            return null;
        }
        /// <summary>
        /// Returns the last node in order whose key is not greater than key, or null. With keys 1,
        /// 3, 3, 5, a key of 3 or 4 gives the second 3, and 0 gives null.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> LowerBound(TKey key)
        {
            var found = nil;
            MultipleSortedDictionaryNode<TKey, TValue> current = nil.leftNode;
            while (!current.isNil)
            {
                if (comparer.Compare(key, current.Key) < 0)
                {
                    current = current.leftNode; //can go to "less" node
                }
                else
                {
                    found = current;    //smaller candidate
                    current = current.rightNode;
                }
            }
            if (found.isNil)
                return null;
            return found;
        }
        /// <summary>
        /// Returns the first node in order whose key is greater than key, or null. With keys 1, 3,
        /// 3, 5, a key of 3 gives 5, 0 gives 1, and 5 gives null.
        /// </summary>
        public MultipleSortedDictionaryNode<TKey, TValue> UpperBound(TKey key)
        {
            var found = nil;
            MultipleSortedDictionaryNode<TKey, TValue> current = nil.leftNode;
            while (!current.isNil)
            {
                if (comparer.Compare(key, current.Key) < 0)
                {
                    found = current;    //bigger candidate
                    current = current.leftNode;
                }
                else
                {
                    current = current.rightNode; //can go to "larger" node
                }
            }
            if (found.isNil)
                return null;
            return found;
        }

        public void Clear()
        {
            // On an empty tree First and Last are both the sentinel, so nothing is removed.
            RemoveRange(First, Last);
        }
        /// <summary>
        /// A search by reference that may visit every node, not a search by key.
        /// </summary>
        public bool Exists(MultipleSortedDictionaryNode<TKey, TValue> p)
        {
            return Exists(nil.leftNode, p);
        }
        public bool Verify()
        {
            // The tree is valid when keys never decrease along Next and the colour check reports a
            // nonzero black height.
            return VerifyOrder() && VerifyColors(nil.leftNode) != 0;
        }

        private static void ChainLeft(MultipleSortedDictionaryNode<TKey, TValue> p, MultipleSortedDictionaryNode<TKey, TValue> x)
        {
            p.leftNode = x;
            x.parentNode = p;
        }
        private static void ChainRight(MultipleSortedDictionaryNode<TKey, TValue> p, MultipleSortedDictionaryNode<TKey, TValue> x)
        {
            p.rightNode = x;
            x.parentNode = p;
        }
        private static void Chain(MultipleSortedDictionaryNode<TKey, TValue> p,
            MultipleSortedDictionaryNode<TKey, TValue> l, MultipleSortedDictionaryNode<TKey, TValue> r)
        {
            p.leftNode = l;
            p.rightNode = r;
            // This also sets the parentNode of the sentinel when it is a child, and Remove reads
            // that field.
            l.parentNode = r.parentNode = p;
        }

        private static Direction Opposite(Direction direction)
        {
            // Left (0) maps to Right (1) and back.
            return (Direction)(1 - (int)direction);
        }
        /// <summary>
        /// Lifts p's child on the given side into p's place and makes p that child's child on the
        /// other side, while the child's inner subtree moves across to p. Rotate(p, Right) is
        /// therefore a left rotation around p.
        /// </summary>
        private static void Rotate(MultipleSortedDictionaryNode<TKey, TValue> p, Direction direction)
        {
            var x = LinkOf(p, direction);
            var parent = p.parentNode;

            if (direction == Direction.Left)
            {
                ChainLeft(p, x.rightNode);
            }
            else
            {
                ChainRight(p, x.leftNode);
            }

            // When p is the root, its parent is the sentinel, so the lifted node becomes the root.
            if (p == parent.leftNode)
            {
                ChainLeft(parent, x);
            }
            else
            {
                ChainRight(parent, x);
            }
            if (direction == Direction.Right)
            {
                ChainLeft(x, p);
            }
            else
            {
                ChainRight(x, p);
            }
        }

        /// <summary>
        /// Returns the subtree's black height with the sentinel counted as 1, or 0 when the paths
        /// disagree or a red node has a red child. A black node over two sentinels returns 2.
        /// </summary>
        private static int VerifyColors(MultipleSortedDictionaryNode<TKey, TValue> p)
        {
            if (p.isNil)
                return 1;

            int lCount = VerifyColors(p.leftNode);
            int rCount = VerifyColors(p.rightNode);
            if (lCount != rCount || lCount == 0)
                return 0;

            if (p.color == Color.Black)
                return lCount + 1;
            if (p.leftNode.color == Color.Red || p.rightNode.color == Color.Red)
                return 0;

            return lCount;
        }
        /// <summary>
        /// Fails at the first key that is smaller than the one before it; equal neighbours pass.
        /// </summary>
        private bool VerifyOrder()
        {
            MultipleSortedDictionaryNode<TKey, TValue> current = First;
            if (!current.isNil)
            {
                MultipleSortedDictionaryNode<TKey, TValue> next;
                while (!(next = current.Next).isNil)
                {
                    if (comparer.Compare(next.Key, current.Key) < 0)
                        return false;
                    current = next;
                }
            }
            return true;
        }
        private static bool Exists(MultipleSortedDictionaryNode<TKey, TValue> p, MultipleSortedDictionaryNode<TKey, TValue> q)
        {
            return !p.isNil
                && (ReferenceEquals(p, q)
                || Exists(p.leftNode, q)
                || Exists(p.rightNode, q)
                );
        }

        [Conditional("DEBUG")]
        public void Print()
        {
            for (MultipleSortedDictionaryNode<TKey, TValue> i = First; !i.isNil; i = i.Next)
            { }
        }
    }
}
