/*
 * Checks three utilities by what they return: the update regulator against game clock readings,
 * orthonormalizing a matrix's rotation rows, and a priority queue whose keys can change after
 * insertion.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;
using Zalsato.Xna.Framework;

namespace Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Only the total game time carries the value, with zero elapsed, so each call is a point
        /// on the running clock.
        /// </summary>
        private static GameTime At(double milliseconds)
        {
            return new GameTime(TimeSpan.FromMilliseconds(milliseconds), TimeSpan.Zero);
        }

        [Fact]
        public void TheRegulatorWaitsOnePeriodAfterEachChange()
        {
            UpdateRegulator regulator = new UpdateRegulator();
            Assert.True(regulator.CanUpdate(At(0)));

            // Expected: 1000 and 1050 refused, 1111 allowed, then 1150, under one period after
            // 1111, refused, and 1222 allowed.
            regulator.UpdateFrequency = TimeSpan.FromMilliseconds(100);
            Assert.False(regulator.CanUpdate(At(1000)));
            Assert.False(regulator.CanUpdate(At(1050)));
            Assert.True(regulator.CanUpdate(At(1111)));
            Assert.False(regulator.CanUpdate(At(1150)));
            Assert.True(regulator.CanUpdate(At(1222)));

            regulator.UpdateFrequency = TimeSpan.FromMilliseconds(-1);
            Assert.False(regulator.CanUpdate(At(5000)));
        }

        [Fact]
        public void OrthonormalizedRowsArePerpendicularAndOfUnitLength()
        {
            // Each row already has length 1 (0.36 + 0.64), but row one dotted with row two gives
            // 0.6 and row two with row three 0.48, so orthonormalizing must change them.
            Matrix matrix = new Matrix(1, 0, 0, 0, 0.6f, 0.8f, 0, 0, 0, 0.6f, 0.8f, 0, 0, 0, 0, 1);
            MatrixExtension.Orthonormalize(ref matrix);

            Vector3[] rows = { new Vector3(matrix.M11, matrix.M12, matrix.M13), new Vector3(matrix.M21, matrix.M22, matrix.M23), new Vector3(matrix.M31, matrix.M32, matrix.M33) };
            for (int i = 0; i < rows.Length; i++)
            {
                Assert.Equal(1, rows[i].Length(), 4);
                for (int j = i + 1; j < rows.Length; j++)
                {
                    Assert.Equal(0, Vector3.Dot(rows[i], rows[j]), 4);
                }
            }
        }

        [Fact]
        public void ThePriorityQueueHandsOutTheLowestKeyFirst()
        {
            PriorityQueue<int, string> queue = new PriorityQueue<int, string>();
            queue.Enqueue(5, "five");
            queue.Enqueue(1, "one");
            queue.Enqueue(9, "nine");
            queue.Enqueue(3, "three");

            // Nine's key drops from 9 to 0 and one's rises from 1 to 7, giving the order nine,
            // three, five, one.
            queue.Update(0, "nine");
            queue.Update(7, "one");

            Assert.Equal("nine", queue.Peek());
            // The four Dequeue calls run left to right, and the final zero count shows Peek
            // removed nothing.
            Assert.Equal(new[] { "nine", "three", "five", "one" }, new[] { queue.Dequeue(), queue.Dequeue(), queue.Dequeue(), queue.Dequeue() });
            Assert.Equal(0, queue.Count);
        }
    }
}
