/*
 * Walks a tree of items depth-first in pre-order without recursion, keeping one enumerator per
 * level on an explicit stack; each item is yielded before its children, and its children are fully
 * walked before its later siblings.
 */
namespace Zalsato.Xna.Framework {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 表示枚举器扩展。
    /// </summary>
    public static class EnumerableExtension {
        /// <summary>
        /// 递归选择器。
        /// </summary>
        /// <typeparam name="TSource">源枚举器的类型。</typeparam>
        /// <param name="source">源枚举器对象。</param>
        /// <param name="recursiveSelector">递归选择器。</param>
        /// <returns>选择出来的枚举器。</returns>
        public static IEnumerable<TSource> SelectRecursive<TSource>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TSource>> recursiveSelector) {
            Stack<IEnumerator<TSource>> stack = new Stack<IEnumerator<TSource>>();
            stack.Push(source.GetEnumerator());
            try {
                while (stack.Count > 0) {
                    // After an item is yielded, its children's enumerator is pushed, so the next
                    // MoveNext continues one level down.
                    while (stack.Peek().MoveNext()) {
                        TSource current = stack.Peek().Current;
                        yield return current;
                        stack.Push(recursiveSelector(current).GetEnumerator());
                    }
                    // An exhausted level is popped and disposed, and the walk resumes in its
                    // parent.
                    stack.Pop().Dispose();
                }
            } finally {
                // Runs when the caller stops early or an exception is thrown, disposing every
                // enumerator still open.
                while (stack.Count > 0) {
                    stack.Pop().Dispose();
                }
            }
        }
    }
}
