/*
 * Describes a sprite animation read from compiled content: name, duration, frame rate, a row
 * range, a keyframe list and a time-ordered event collection. AnimationClipReader hands the
 * content reader to the static Read, which takes the fields in a fixed order and builds the clip
 * through its constructor. Events are not read, so every loaded clip starts with an empty
 * collection. The event collection keeps its list sorted by Time on every Add and on index
 * assignment, and FindSegment's linear scans rely on that order to pick out a time window.
 */
namespace Zalsato.Xna.Framework.Graphics {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 表示一个2D精灵动画序列。
    /// </summary>
    public class AnimationClip {

        /// <summary>
        /// 动画帧事件集合。
        /// </summary>
        public class AnimationEventCollection : ICollection<AnimationEvent> {
            /// <summary>
            /// Kept in ascending Time order; events with equal Time stay in the order they were
            /// added.
            /// </summary>
            private List<AnimationEvent> items = new List<AnimationEvent>();

            /// <summary>
            /// 初始化对象。
            /// </summary>
            internal AnimationEventCollection() { }

            /// <summary>
            /// 获取该集合中包含的事件数目。
            /// </summary>
            public int Count {
                get { return items.Count; }
            }

            /// <summary>
            /// 获取一个值，该值指示该集合是否为只读。
            /// </summary>
            public bool IsReadOnly {
                get { return false; }
            }

            /// <summary>
            /// 获取或设置指定索引位置的事件。
            /// </summary>
            /// <param name="index">要获取或设置的事件的索引。</param>
            /// <exception cref="InvalidOperationException">试图改变指定索引位置事件的触发时刻。</exception>
            public AnimationEvent this[int index] {
                get { return items[index]; }
                // Rejects null. When Time is unchanged the event is replaced in place; otherwise
                // the old event is removed and the new one added again, so it can end up at a
                // different index than the one assigned.
                set {
                    if (value == null) {
                        throw new ArgumentNullException();
                    }
                    if (items[index].Time == value.Time) {
                        items[index] = value;
                    } else {
                        items.RemoveAt(index);
                        Add(value);
                    }
                }
            }

            /// <summary>
            /// 从该集合中删除所有的事件。
            /// </summary>
            public void Clear() {
                items.Clear();
            }

            /// <summary>
            /// 向集合中添加一个新元素。
            /// </summary>
            /// <param name="item">要添加的事件。</param>
            public void Add(AnimationEvent item) {
                if (item == null) {
                    throw new ArgumentNullException();
                }
                // BinarySearch uses AnimationEvent's default comparison; a non-negative result is
                // the index of some equal element, a negative one is the bitwise complement of the
                // insertion point.
                int index = items.BinarySearch(item);
                if (index >= 0) {
                    // From a match, step past every following event with the same Time so the new
                    // event goes after them; with times 1, 2, 2, 3 and a new event at 2, index
                    // ends at 3.
                    while (index < items.Count && item.Time == items[index].Time) {
                        index++;
                    }
                } else {
                    index = ~index;
                }
                items.Insert(index, item);
            }

            /// <summary>
            /// 从集合中删除一个元素。
            /// </summary>
            /// <param name="item">要删除的元素。</param>
            /// <returns>如果成功删除，返回 true，否则返回 false。</returns>
            public bool Remove(AnimationEvent item) {
                // Removing keeps the remaining events in order, so no re-sort is needed.
                return items.Remove(item);
            }

            /// <summary>
            /// 从集合中删除指定索引值处的事件。
            /// </summary>
            /// <param name="index">要删除的事件的索引值。</param>
            public void RemoveAt(int index) {
                items.RemoveAt(index);
            }

            /// <summary>
            /// 返回指定事件在集合中的索引值。
            /// </summary>
            /// <param name="item">集合中的事件。</param>
            /// <returns>事件在集合中的索引值。</returns>
            public int IndexOf(AnimationEvent item) {
                return items.IndexOf(item);
            }

            /// <summary>
            /// 确定集合中是否包含指定的值。
            /// </summary>
            /// <param name="item">要搜索的事件。</param>
            /// <returns>如果包含，为 true， 否则为 false。</returns>
            public bool Contains(AnimationEvent item) {
                return items.Contains(item);
            }

            /// <summary>
            /// 从特定的索引位置开始将集合中的元素复制到数组中。
            /// </summary>
            /// <param name="array">目标数组。</param>
            /// <param name="arrayIndex">开始位置。</param>
            public void CopyTo(AnimationEvent[] array, int arrayIndex) {
                items.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// 获取可枚举对象。
            /// </summary>
            /// <returns>可枚举对象。</returns>
            public IEnumerator<AnimationEvent> GetEnumerator() {
                // The List enumerator is boxed to the interface; changing the collection during
                // enumeration makes the next MoveNext throw, as with any List.
                return (IEnumerator<AnimationEvent>)items.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return (System.Collections.IEnumerator)items.GetEnumerator();
            }

            /// <summary>
            /// 找一段事件段。
            /// </summary>
            /// <param name="time0">左范围。</param>
            /// <param name="time1">右范围。</param>
            /// <param name="index">开始的索引位置。</param>
            /// <param name="count">包含事件的数量。</param>
            /// <returns>如果找到，返回 true，否则返回 false。</returns>
            internal bool FindSegment(TimeSpan time0, TimeSpan time1, out int index, out int count) {
                // Returns the run of events whose Time lies in [min(time0, time1), max(time0,
                // time1)): index is the first event at or after the lower bound, count is the
                // number before the upper bound. Events at 0, 1, 2, 3 s with time0 = 3 s and time1
                // = 1 s swap to 1..3 and give index 1, count 2. Both outs are 0 whenever it
                // returns false, including for an empty list and equal bounds.
                index = 0;
                count = 0;
                if (items.Count == 0) {
                    return false;
                }
                if (time0 > time1) {
                    TimeSpan time = time0;
                    time0 = time1;
                    time1 = time;
                }

                int i = 0;
                // Linear scan to the first event not earlier than the lower bound; this depends on
                // the sorted order.
                while (i < items.Count && time0 > items[i].Time) {
                    i++;
                }
                // Every event is earlier than the window.
                if (i >= items.Count) {
                    return false;
                }
                int j = i;
                while (j < items.Count && time1 > items[j].Time) {
                    count++;
                    j++;
                }
                // Count is 0 when the first candidate is already at or past the upper bound, so
                // nothing is reported and index stays 0.
                if (count > 0) {
                    index = i;
                    return true;
                }

                return false;
            }
        }
        private string name;
        private TimeSpan duration;
        private int frameRate;
        private int startRow;
        private int endRow;
        private IList<Keyframe> keyframes;
        /// <summary>
        /// Created with the clip and never replaced; callers add events through the Events
        /// property.
        /// </summary>
        private AnimationEventCollection events = new AnimationEventCollection();

        /// <summary>
        /// 初始化动画对象。
        /// </summary>
        /// <param name="name">动画名称。</param>
        /// <param name="duration">动画持续时间。</param>
        /// <param name="frameRate">帧频。</param>
        /// <param name="keyframes">动画帧序列。</param>
        /// <param name="animationStartRow">动画开始行数。</param>
        /// <param name="animationEndRow">动画结束行数。</param>
        public AnimationClip(string name, TimeSpan duration, int frameRate, IList<Keyframe> keyframes, int animationStartRow, int animationEndRow) {
            Name = name;
            Duration = duration;
            FrameRate = frameRate;
            StartRow = animationStartRow;
            EndRow = animationEndRow;
            Keyframes = keyframes;
        }

        /// <summary>
        /// 获取动画名称。
        /// </summary>
        public string Name {
            get { return name; }
            private set { name = value; }
        }

        /// <summary>
        /// 获取动画的持续时间。
        /// </summary>
        public TimeSpan Duration {
            get { return duration; }
            private set { duration = value; }
        }

        /// <summary>
        /// 获取动画的帧频。
        /// </summary>
        public int FrameRate {
            get { return frameRate; }
            private set { frameRate = value; }
        }

        /// <summary>
        /// 获取动画的第一行下标（从0开始）。
        /// </summary>
        public int StartRow {
            get { return startRow; }
            private set { startRow = value; }
        }

        /// <summary>
        /// 获取动画的最后一行下标（从0开始）。
        /// </summary>
        public int EndRow {
            get { return endRow; }
            private set { endRow = value; }
        }

        /// <summary>
        /// 获取动画的关键帧序列。
        /// </summary>
        public IList<Keyframe> Keyframes {
            get { return keyframes; }
            private set { keyframes = value; }
        }

        /// <summary>
        /// 获取动画的事件集合。
        /// </summary>
        public AnimationEventCollection Events {
            get {
                return events;
            }
        }

        internal static AnimationClip Read(ContentReader input) {
            // Arguments are evaluated left to right, so the reads happen in the order name,
            // duration, frame rate, keyframes, start row, end row; this must match the order in
            // which the data was written.
            return new AnimationClip(input.ReadString(), input.ReadObject<TimeSpan>(), input.ReadObject<int>(),
                input.ReadObject<IList<Keyframe>>(), input.ReadObject<int>(), input.ReadObject<int>());
        }
    }


    /// <summary>
    /// XNB文件数据的读取器。
    /// </summary>
    public class AnimationClipReader : ContentTypeReader<AnimationClip> {
        /// <summary>
        /// existingInstance is ignored, and a new clip is built each time.
        /// </summary>
        protected override AnimationClip Read(ContentReader input, AnimationClip existingInstance) {
            return AnimationClip.Read(input);
        }
    }
}
