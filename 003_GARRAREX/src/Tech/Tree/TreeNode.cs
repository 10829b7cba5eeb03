/*
 * Implements a mutable generic tree in which each node holds a read-only value, a parent link and
 * a child list created on first use. AddChild keeps parent and child links consistent by detaching
 * a node from its old parent first. Two lazy enumerators walk the subtree rooted at the node, one
 * breadth-first and one depth-first in post-order.
 */
using System.Collections;
using System.Collections.Generic;


namespace GARRAREX.Tech.Tree
{
    public class TreeNode<T>
    {
        // ------------
        //  Operators
        // ------------
        public static implicit operator T(TreeNode<T> node) => node.Value;
        // ------------
        //  Properties
        // ------------
        public T Value { get; }
        public TreeNode<T> Parent { get; private set; }
        /// <summary>
        /// Null until the first AddChild, so readers must check for null before iterating.
        /// </summary>
        public List<TreeNode<T>> Children { get; private set; }
        // ------------
        //  Methods
        // ------------
        public TreeNode(T value)
        {
            Value = value;
            Parent = null;
            Children = null;
        }

        public void AddChild(TreeNode<T> child)
        {
            // Detaching first keeps a moved node in at most one parent's list.
            if (child.Parent != null)
            {
                child.DetachFromParent();
            }

            Children ??= new List<TreeNode<T>>();
            Children.Add(child);
            child.Parent = this;
        }

        public void DetachFromParent()
        {
            Parent?.Children?.Remove(this);
            Parent = null;
        }
        
        /// <summary>
        /// Breadth First Search enumeration
        /// </summary>
        public IEnumerator<TreeNode<T>> GetBfsEnumerator()
        {
            // For a root A with children B and C, where B has child D, this yields A, B, C, D;
            // null entries in a child list are skipped.
            Queue<TreeNode<T>> queue = new Queue<TreeNode<T>>();
            
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                TreeNode<T> node = queue.Dequeue();
                if (node != null)
                {
                    yield return node;

                    if (node.Children != null)
                    {
                        int count = node.Children.Count;
                        for (int i = 0; i < count; i++)
                        {
                            queue.Enqueue(node.Children[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth First Search enumeration (Post Order)
        /// </summary>
        public IEnumerator<TreeNode<T>> GetDfsEnumerator()
        {
            // For the same tree A(B(D), C) this yields D, B, C, A, so every child subtree comes
            // before its parent. Each level opens a nested enumerator, so each yielded node passes
            // through one enumerator per level of depth.
            if (Children != null)
            {
                int i = 0;
                int count = Children.Count;

                while (i < count)
                {
                    TreeNode<T> node = Children[i];
                    if (node != null)
                    {
                        using (IEnumerator<TreeNode<T>> childEnumerator = node.GetDfsEnumerator())
                        {
                            while (childEnumerator.MoveNext())
                            {
                                yield return childEnumerator.Current;
                            }
                        }
                    }

                    i++;
                }
            }

            yield return this;
        }
    }
}
