/* For C# 4 you can define Tuples like this:
 *       var numbers  = new Tuple<int, string, bool, int>(33, "Hello", true, 42); //rather useless
 * 
 * You can also use syntax sugar: 
 *       var numbers2 = new { Item1 = 33, Item2 = "Hello", Item3 = true, Item4 = 42 }; //slightly more sensible
 */
namespace Eppy
{
    #region Tuple-Type implementation

    /// <summary>
    /// Tuple 
    ///   helper class capable of "packing" 4 items 
    ///   in a single container class
    /// 
    ///   Contains four items.
    /// </summary>
    /// <remarks>
    /// 
    /// IMPLEMENTATION FOR < C# 4.0
    /// 
    /// IMPLEMENTS:
    /// 
    ///     - Immutability
    ///     - Equals
    ///     - Unpacking (straight from the Python docs)
    /// 
    /// </remarks>
    public sealed class Tuple<T1, T2, T3, T4>
    {
        /// <summary>
        /// Readonly fields fix the contents after construction, though mutable items can still
        /// change inside.
        /// </summary>
        private readonly T1 item1;
        private readonly T2 item2;
        private readonly T3 item3;
        private readonly T4 item4;

        /// <summary>
        /// Tuple constructor
        /// </summary>
        public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            this.item1 = item1;
            this.item2 = item2;
            this.item3 = item3;
            this.item4 = item4;
        }

        //Properties
        /// <summary>
        /// Item 1 - type 1
        /// </summary>
        public T1 Item1
        {
            get { return this.item1; }
        }
        /// <summary>
        /// Item 2 - type 2
        /// </summary>
        public T2 Item2
        {
            get { return this.item2; }
        }
        /// <summary>
        /// Item 3 - type 3
        /// </summary>
        public T3 Item3
        {
            get { return this.item3; }
        }
        /// <summary>
        /// Item 4 - type 4
        /// </summary>
        public T4 Item4
        {
            get { return this.item4; }
        }


        /// <summary>
        /// Generate a hash code to identify this entire tuple
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Seed 17 and multiplier 23 combine the items in order, so swapped values usually hash
            // differently. A null item counts as 0, and overflow wraps in an unchecked context.
            int hash = 17;
            hash = hash * 23 + ((object)this.item1 == null ? 0 : this.item1.GetHashCode());
            hash = hash * 23 + ((object)this.item2 == null ? 0 : this.item2.GetHashCode());
            hash = hash * 23 + ((object)this.item3 == null ? 0 : this.item3.GetHashCode());
            hash = hash * 23 + ((object)this.item4 == null ? 0 : this.item4.GetHashCode());
            return hash;
        }


        /// <summary>
        /// Auto-generated Equals checks if the passed in object is mathematically
        /// exactly equal to this tuple
        /// </summary>
        public override bool Equals(object o)
        {
            // The runtime type must match exactly, so tuples with different type arguments are
            // never equal.
            if (o == null || o.GetType() != typeof(Tuple<T1, T2, T3, T4>))
                return false;

            Tuple<T1, T2, T3, T4> other = (Tuple<T1, T2, T3, T4>)o;

            // Goes through the == overload below, which compares values rather than references.
            return this == other;
        }


        /// <summary>
        /// Check to see if object "a" is equal to object "b", an extremly verbose
        /// check that is required because Tuple may contain null objects due
        /// to the nature of its generic types.
        /// </summary>
        /// <param name="a">an object of type Tuple&lt;a, b, c, d&gt;</param>
        /// <param name="b">another object of type Tuple&lt;a, b, c, d&gt;</param>
        public static bool operator ==(Tuple<T1, T2, T3, T4> a, Tuple<T1, T2, T3, T4> b)
        {
            // ReferenceEquals avoids recursing into this operator when testing for null.
            if (object.ReferenceEquals(a, null))
                return object.ReferenceEquals(b, null);
            if (object.ReferenceEquals(b, null))
                return false;

            // A null item equals only a null item; object.Equals below covers the reverse case.
            if (a.item1 == null && b.item1 != null)
                return false;
            if (a.item2 == null && b.item2 != null)
                return false;
            if (a.item3 == null && b.item3 != null)
                return false;
            if (a.item4 == null && b.item4 != null)
                return false;

            // Each item is compared by its own Equals, so distinct objects that Equals accepts
            // still match.
            return object.Equals(a.item1, b.item1) && object.Equals(a.item2, b.item2) && object.Equals(a.item3, b.item3) && object.Equals(a.item4, b.item4);
        }



        /// <summary>
        /// Check to see if object "a" is NOT equal to object "b"
        /// This is simply the opposite of checking if a == b
        /// </summary>
        /// <param name="a">object of Type Tuple&lt;a, b, c, d&gt;</param>
        /// <param name="b">another object of type Tuple&lt;a, b, c, d&gt;</param>
        public static bool operator !=(Tuple<T1, T2, T3, T4> a, Tuple<T1, T2, T3, T4> b)
        {
            // Defined through == so that the two operators can never disagree.
            return !(a == b);
        }


        /// <summary>
        /// Unpacking method placed in the tuple
        /// </summary>
        /// <param name="unpackerDelegate"></param>
        public void Unpack(System.Action<T1, T2, T3, T4> unpackerDelegate)
        {
            // This next line of code fires the unpackerDelegate
            unpackerDelegate(this.Item1, this.Item2, this.Item3, this.Item4);
        }
    }

    #endregion
}
