/*
 * Marks a point in an animation's timeline and can carry a state object. Two events are equal only
 * when they have the same Time and the same State reference. Ordering and the hash code use Time
 * alone, so events at the same time sort together even when they are not equal.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Graphics = Microsoft.Xna.Framework.Graphics;

#endregion

namespace Zalsato.Xna.Framework.Graphics
{
    [Serializable]
    public class AnimationEvent : IEquatable<AnimationEvent>, IComparable<AnimationEvent>
    {

        public AnimationEvent(TimeSpan time)
        {
            Time = time;
        }
        public AnimationEvent(TimeSpan time, Object state)
        {
            Time = time;
            State = state;
        }

        public TimeSpan Time { get; private set; }
        public Object State { get; set; }

        bool IEquatable<AnimationEvent>.Equals(AnimationEvent other)
        {
            if (other == null)
                return false;
            // State is typed as Object, so == here compares references, not values.
            return (other.Time == Time) && (other.State == State);
        }

        int IComparable<AnimationEvent>.CompareTo(AnimationEvent other)
        {
            if (Time == other.Time)
                return 0;
            else if (Time < other.Time)
                return -1;
            return 1;
        }

        public override bool Equals(Object obj)
        {
            return ((IEquatable<AnimationEvent>)this).Equals(obj as AnimationEvent);
        }

        public override int GetHashCode()
        {
            // Hashing Time alone gives equal events equal hashes, since Equals also requires the
            // same Time.
            return Time.GetHashCode();
        }

        public static bool operator == (AnimationEvent a, AnimationEvent b)
        {
            bool aIsNull = (object)a == null;
            bool bIsNull = (object)b == null;
            if (aIsNull || bIsNull)
                return aIsNull == bIsNull;
            return a.Equals(b);
        }

        public static bool operator != (AnimationEvent a, AnimationEvent b)
        {
            bool aIsNull = (object)a == null;
            bool bIsNull = (object)b == null;
            // This gives true when exactly one side is null and false when both are null, which
            // matches the == operator.
            if (aIsNull || bIsNull)
                return aIsNull == !bIsNull;
            return (a.Time != b.Time) || (a.State != b.State);
        }

    }
}
