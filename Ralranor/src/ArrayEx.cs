/*
 * Extension and static helpers over byte arrays, generic arrays and sequences: copying, slicing,
 * padding, comparing, hashing, searching, deduplicating, sorting and lazy enumeration. Byte-array
 * helpers copy with Buffer.BlockCopy, and generic ones copy with Array.Copy or a List<T>. Nearly
 * all of them return a new array. The exceptions hand back the input itself when nothing needs
 * changing: Concat with a null params array, RemoveRegion past the end, and PadLeft or PadRight at
 * full length. Several overloads delegate to one another. The offset-only CopyRegion forwards the
 * remaining length to the offset-plus-length form, and PadLeft and PadRight build the padding and
 * join it through Concat. Skip, Take and the enumerator behind ConcatDeferred are lazy, and
 * everything else runs eagerly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ensure = Ralranor.Infrastructure.Ensure;
using Ralranor.Io;
using Ralranor.Security.Cryptography;
using Ralranor.Infrastructure;

namespace Ralranor
{
    public static class ArrayEx
    {
        /// <summary>
        /// Copies a byte array with Buffer.BlockCopy into a new array of the same length; an empty
        /// input yields a new empty array.
        /// </summary>
        public static byte[] Clone(this byte[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            byte[] clone = new byte[array.Length];
            Buffer.BlockCopy(array, 0, clone, 0, clone.Length);
            return clone;
        }

        /// <summary>
        /// Shallow copy: Array.Copy copies reference-type elements as references, so the clone
        /// shares the element objects with the source.
        /// </summary>
        public static T[] Clone<T>(this T[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            T[] clone = new T[array.Length];
            Array.Copy(array, 0, clone, 0, clone.Length);
            return clone;
        }

        /// <summary>
        /// Returns true only if array1 equals array2 and every array in arrays byte for byte. Two
        /// null arrays count as equal, but one null against a non-null does not. Example:
        /// {1,2}.Compare({1,2}, {1,3}) is false because the extra array differs at index 1.
        /// </summary>
        public static bool Compare(this byte[] array1, byte[] array2, params byte[][] arrays)
        {
            bool result = true;

            result = result && ((array1 == null && array2 == null) || (array1 != null && array2 != null));
            if (result && arrays == null)
                result = result && (array1 == null);

            if (result && array1 != null)
            {
                result = result && (array1.Length == array2.Length);

                // The comparison sits in the iterator part, so each pass compares element i after
                // the condition passed for that i. The loop stops at the first mismatch because
                // result becomes false. For length 2 it compares index 0, then index 1, then
                // exits.
                for (int i = 0; result && i < array1.Length; result = array1[i] == array2[i], i++)
                    ;
            }

            if (result && arrays != null)
                foreach (byte[] array in arrays)
                {
                    // Each extra array is checked against array1 alone with an empty params list,
                    // so the recursion goes only one level deep.
                    result = result && Compare(array1, array, new byte[][] { });
                    if (!result)
                        break;
                }

            return result;
        }

        /// <summary>
        /// Array-based counterpart for any rank and element type. Besides total length, the rank
        /// and the exact element type must match, and then elements are compared with
        /// Object.Equals. An int[] and a long[] holding the same numbers are unequal because their
        /// element types differ.
        /// </summary>
        public static bool Compare(this Array array1, Array array2, params Array[] arrays)
        {
            bool result = true;

            result = result && ((array1 == null && array2 == null) || (array1 != null && array2 != null));
            if (arrays == null)
                result = result && (array1 == null);

            if (result && array1 != null)
            {
                result = result && (array1.Length == array2.Length);

                result = result && array1.Rank == array2.Rank;
                result = result && array1.GetType().GetElementType().Equals(array2.GetType().GetElementType());

                IEnumerator e1 = array1.GetEnumerator();
                IEnumerator e2 = array2.GetEnumerator();
                // Both enumerators advance together; since lengths were already checked, they run
                // out at the same time.
                while (result && e1.MoveNext() && e2.MoveNext())
                {
                    // Enumeration walks every element of all dimensions in storage order, so
                    // multi-dimensional arrays are compared element by element as well.
                    object o1 = e1.Current;
                    object o2 = e2.Current;
                    // Null matches only null; otherwise the element's own Equals decides, so boxed
                    // values compare by value.
                    result = (o1 == null) == (o2 == null);
                    result = result && (o1 == null || o1.Equals(o2));
                }
            }

            if (result && arrays != null)
                foreach (Array array in arrays)
                {
                    result = result && Compare(array1, array, new Array[] { });
                    if (!result)
                        break;
                }

            return result;
        }

        /// <summary>
        /// Joins array and each array in arrays into one new array, skipping null entries and
        /// treating a null first array as empty. Example: {1,2}.Concat({3}, null, {4,5}) sizes the
        /// result at 5 and yields {1,2,3,4,5}. When arrays itself is null, the first array is
        /// returned as is rather than copied.
        /// </summary>
        public static byte[] Concat(this byte[] array, params byte[][] arrays)
        {
            if (arrays == null)
            {
                if (array == null)
                    return new byte[0];
                return array;
            }

            // Works in two passes: the first sums lengths so the result is allocated once, and the
            // second copies each piece at a running offset that starts after the first array.
            int l = array != null ? array.Length : 0;
            int length = l;
            int offset = l;
            for (int i = 0; i < arrays.Length; i++)
                if (arrays[i] != null)
                    length += arrays[i].Length;
            byte[] clone = new byte[length];

            if (array != null)
                Buffer.BlockCopy(array, 0, clone, 0, array.Length);

            for (int i = 0; i < arrays.Length; i++)
                if (arrays[i] != null)
                {
                    Buffer.BlockCopy(arrays[i], 0, clone, offset, arrays[i].Length);
                    offset += arrays[i].Length;
                }
            return clone;
        }

        /// <summary>
        /// Generic counterpart built on a List&lt;T&gt;. The null-params case goes through
        /// ArrayEx.ToArray, so the caller still gets a new array.
        /// </summary>
        public static T[] Concat<T>(this IEnumerable<T> list, params IEnumerable<T>[] lists)
        {
            if (lists == null)
            {
                if (list == null)
                    return new T[0];
                return list.ToArray();
            }

            List<T> clone = new List<T>();

            if (list != null)
                clone.AddRange(list);

            for (int i = 0; i < lists.Length; i++)
                if (lists[i] != null)
                    clone.AddRange(lists[i]);
            return clone.ToArray();
        }

        /// <summary>
        /// Non-extension form taking only the jagged array. A null argument yields an empty array,
        /// null entries are skipped, and sizing uses the same two passes as the extension overload.
        /// </summary>
        public static byte[] Concat(byte[][] arrays)
        {
            if (arrays == null)
                return new byte[0];

            int length = 0;
            int offset = 0;
            for (int i = 0; i < arrays.Length; i++)
                if (arrays[i] != null)
                    length += arrays[i].Length;
            byte[] clone = new byte[length];

            for (int i = 0; i < arrays.Length; i++)
                if (arrays[i] != null)
                {
                    Buffer.BlockCopy(arrays[i], 0, clone, offset, arrays[i].Length);
                    offset += arrays[i].Length;
                }
            return clone;
        }

        /// <summary>
        /// Returns everything from offset to the end; an offset at or past the end gives an empty
        /// array rather than an exception.
        /// </summary>
        public static byte[] CopyRegion(this byte[] array, int offset)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("Ungültiger Index");

            if (offset >= array.Length)
                return new byte[0];

            return CopyRegion(array, offset, array.Length - offset);
        }

        /// <summary>
        /// Length is clamped to what remains after offset. Example: for a 5-byte array, offset 3
        /// and length 10 become length 2, copying bytes 3 and 4.
        /// </summary>
        public static byte[] CopyRegion(this byte[] array, int offset, int length)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("Ungültiger Index");

            if (length < 0)
                throw new ArgumentOutOfRangeException("Ungültige Länge");

            if (offset >= array.Length)
                return new byte[0];

            if (offset + length > array.Length)
                length = array.Length - offset;

            byte[] clone = new byte[length];
            Buffer.BlockCopy(array, offset, clone, 0, length);
            return clone;
        }

        /// <summary>
        /// Generic form of the offset-only copy; it forwards the remaining length to the
        /// offset-plus-length overload.
        /// </summary>
        public static T[] CopyRegion<T>(this T[] array, int offset)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("Ungültiger Index");

            if (offset >= array.Length)
                return new T[0];

            return CopyRegion(array, offset, array.Length - offset);
        }

        /// <summary>
        /// Uses the same clamping as the byte overload, but argument checks go through Ensure, so
        /// any rejection comes from there.
        /// </summary>
        public static T[] CopyRegion<T>(this T[] array, int offset, int length)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentWithinRange(offset, 0, Int32.MaxValue, "offset");
            Ensure.ArgumentWithinRange(length, 0, Int32.MaxValue, "length");

            if (offset >= array.Length)
                return new T[0];

            if (offset + length > array.Length)
                length = array.Length - offset;

            T[] clone = new T[length];
            Array.Copy(array, offset, clone, 0, length);
            return clone;
        }

        /// <summary>
        /// Returns a new array without the span offset..offset+length, with the span clamped to the
        /// array end. Example: for 6 bytes, offset 2 and length 3 keep bytes 0 and 1, then byte 5,
        /// giving a 3-byte array. An offset at or past the end returns the input array itself.
        /// </summary>
        public static byte[] RemoveRegion(this byte[] array, int offset, int length)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("Ungültiger Index");

            if (length < 0)
                throw new ArgumentOutOfRangeException("Ungültige Länge");

            if (offset >= array.Length)
                return array;

            if (offset + length > array.Length)
                length = array.Length - offset;

            byte[] res = new byte[array.Length - length];
            // The first copy takes the bytes before the span, and the second moves the tail after
            // the span down to offset.
            Buffer.BlockCopy(array, 0, res, 0, offset);
            Buffer.BlockCopy(array, offset + length, res, offset, array.Length - offset - length);
            return res;
        }

        /// <summary>
        /// Zero-padding shorthand for the overload below.
        /// </summary>
        public static byte[] PadLeft(this byte[] array, int length)
        {
            return array.PadLeft(length, 0);
        }

        /// <summary>
        /// Prepends paddingValue until the array reaches length. An array already that long or
        /// longer is returned unchanged as the same instance. Example: {7}.PadLeft(3, 0xFF) gives
        /// {0xFF, 0xFF, 7}.
        /// </summary>
        public static byte[] PadLeft(this byte[] array, int length, byte paddingValue)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (length < 0)
                throw new ArgumentOutOfRangeException("Ungültige Länge");

            if (array.Length < length)
            {
                byte[] pad = new byte[length - array.Length];
                // A new byte array is already all zeros, so the fill loop runs only for non-zero
                // padding.
                if (paddingValue != 0)
                    for (int i = 0; i < pad.Length; i++)
                        pad[i] = paddingValue;
                array = ArrayEx.Concat(pad, array);
            }

            return array;
        }

        public static byte[] PadRight(this byte[] array, int length)
        {
            return array.PadRight(length, 0);
        }

        /// <summary>
        /// Mirror of PadLeft that appends the padding after the data, with the same same-instance
        /// return when no padding is needed.
        /// </summary>
        public static byte[] PadRight(this byte[] array, int length, byte paddingValue)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (length < 0)
                throw new ArgumentOutOfRangeException("Ungültige Länge");

            if (array.Length < length)
            {
                byte[] pad = new byte[length - array.Length];
                if (paddingValue != 0)
                    for (int i = 0; i < pad.Length; i++)
                        pad[i] = paddingValue;
                array = ArrayEx.Concat(array, pad);
            }

            return array;
        }

        /// <summary>
        /// Checks the whole array; an empty array counts as filled with any value.
        /// </summary>
        public static bool IsFilledWith(this byte[] array, byte value)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            return array.IsFilledWith(0, array.Length, value);
        }

        /// <summary>
        /// The range end is clamped with Math.Min to the array length. A range reaching past the
        /// end checks only the bytes that exist, and an offset beyond the end checks nothing and
        /// returns true.
        /// </summary>
        public static bool IsFilledWith(this byte[] array, int offset, int length, byte value)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültige Daten");

            if (offset < 0)
                throw new ArgumentOutOfRangeException("Ungültiger Index");

            if (length < 0)
                throw new ArgumentOutOfRangeException("Ungültige Länge");

            bool result = true;
            for (int i = offset, l = Math.Min(array.Length, offset + length); i < l; i++)
                if (array[i] != value)
                {
                    result = false;
                    break;
                }
            return result;
        }

        /// <summary>
        /// Derives an int from an MD5 digest by reading its first four bytes in the platform's byte
        /// order via BitConverter.ToInt32. Byte arrays are hashed over their raw contents.
        /// </summary>
        public static int GetHashCode(Array array)
        {
            if (array == null)
                throw new ArgumentNullException("array", "Ungültiges Array");

            int hash;
            if (array is byte[])
                hash = BitConverter.ToInt32(new MD5Algorithm().ComputeHash((byte[])array), 0);
            else
            {
                // Other arrays are hashed over each element's own GetHashCode, four bytes per
                // element in enumeration order, fed through a CryptoStream into md5. Null elements
                // contribute four zero bytes, the same bytes an element whose hash code is 0
                // writes.
                MD5Algorithm md5 = new MD5Algorithm();

                CryptoStream cs = new CryptoStream(new NullStream(), md5, CryptoStreamMode.Write);
                byte[] nanHash = new byte[] { 0, 0, 0, 0 };

                foreach (object value in array)
                    cs.Write((value != null) ? BitConverter.GetBytes(value.GetHashCode()) : nanHash, 0, 4);

                cs.Close();
                hash = BitConverter.ToInt32(md5.Hash, 0);
            }

            return hash;
        }

        /// <summary>
        /// True when array2 is a prefix of array1. An empty array2 is a prefix of any non-null
        /// array, both null counts as true, and a single null counts as false. The comparison runs
        /// in the for iterator, as in Compare.
        /// </summary>
        public static bool StartsWith(this byte[] array1, byte[] array2)
        {
            bool result = (array1 == null && array2 == null) || (array1 != null && array2 != null);

            if (result && array1 != null)
            {
                result = array1.Length >= array2.Length;

                for (int i = 0; result && i < array2.Length; result = array1[i] == array2[i], i++)
                    ;
            }

            return result;
        }

        /// <summary>
        /// Same rules as StartsWith, but compares from the last element backwards. Example:
        /// {1,2,3}.EndsWith({2,3}) first compares array1[2] with array2[1], then array1[1] with
        /// array2[0].
        /// </summary>
        public static bool EndsWith(this byte[] array1, byte[] array2)
        {
            bool result = (array1 == null && array2 == null) || (array1 != null && array2 != null);

            if (result && array1 != null)
            {
                result = array1.Length >= array2.Length;

                for (int i = 0; result && i < array2.Length; result = array1[array1.Length - i - 1] == array2[array2.Length - i - 1], i++)
                    ;
            }

            return result;
        }


        /// <summary>
        /// Runs action on each element in order; an exception from action stops the loop and
        /// propagates.
        /// </summary>
        public static void ForEach<T>(this T[] array, A<T> action)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(action, "action");
            foreach (T item in array)
                action(item);
        }

        public static void ForEach<T>(this IEnumerable<T> list, A<T> action)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(action, "action");
            foreach (T item in list)
                action(item);
        }

        /// <summary>
        /// Matching uses Object.Equals, not CompareTo. A null value therefore matches a null
        /// element, and the IComparable constraint plays no part in the test.
        /// </summary>
        public static bool Contains<T>(this T[] array, T value) where T : IComparable
        {
            Ensure.ArgumentNotNull(array, "array");
            foreach (T item in array)
                if (Object.Equals(item, value)) 
                    return true;
            return false;
        }

        /// <summary>
        /// Returns true at the first element for which condition holds, without looking at the
        /// rest.
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> list, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(condition, "condition");
            foreach (T obj in list)
                if (condition(obj))
                    return true;
            return false;
        }

        /// <summary>
        /// An empty values array gives false at once. Otherwise every element is tried against
        /// every value, so the cost is the product of both lengths.
        /// </summary>
        public static bool ContainsAny<T>(this T[] array, params T[] values) where T : IComparable
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(values, "values");
            if (values.Length == 0)
                return false;
            foreach (T item in array)
                foreach (T value in values)
                    if (Object.Equals(item, value))
                        return true;
            return false;
        }

        /// <summary>
        /// Returns default(T) when nothing matches, the same value a matching default element would
        /// produce.
        /// </summary>
        public static T Find<T>(this T[] array, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(condition, "condition");
            foreach (T item in array)
                if (condition(item))
                    return item;
            return default(T);
        }

        public static T Find<T>(this IEnumerable<T> list, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(condition, "condition");
            foreach (T item in list)
                if (condition(item))
                    return item;
            return default(T);
        }

        public static T[] FindAll<T>(this T[] array, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(condition, "condition");
            List<T> list = new List<T>();
            foreach (T item in array)
                if (condition(item))
                    list.Add(item);
            return list.ToArray();
        }

        public static T[] FindAll<T>(this IEnumerable<T> array, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(condition, "condition");
            List<T> list = new List<T>();
            foreach (T item in array)
                if (condition(item))
                    list.Add(item);
            return list.ToArray();
        }

        /// <summary>
        /// Searches from the start via the overload below; -1 means no match.
        /// </summary>
        public static int FindIndex<T>(this T[] array, F<T, bool> condition)
        {
            return array.FindIndex(condition, 0);
        }

        /// <summary>
        /// Scans from index onward and returns the position within the whole array, not relative to
        /// index.
        /// </summary>
        public static int FindIndex<T>(this T[] array, F<T, bool> condition, int index)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(condition, "condition");
            Ensure.ArgumentWithinRange(index, 0, array.Length, "index");
            for (int i = index; i < array.Length; i++)
                if (condition(array[i]))
                    return i;
            return -1;
        }

        /// <summary>
        /// Counts positions while enumerating, so the result is the zero-based position in
        /// enumeration order.
        /// </summary>
        public static int FindIndex<T>(this IEnumerable<T> list, F<T, bool> condition)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(condition, "condition");
            int index = 0;
            foreach (T item in list)
            {
                if (condition(item))
                    return index;
                index++;
            }
            return -1;
        }

        public static TOutput[] ConvertAll<T, TOutput>(this T[] array, F<T, TOutput> converter)
        {
            Ensure.ArgumentNotNull(array, "array");
            Ensure.ArgumentNotNull(converter, "converter");

            TOutput[] newArray = new TOutput[array.Length];
            for (int i = 0; i < array.Length; i++)
                newArray[i] = converter(array[i]);
            return newArray;
        }

        /// <summary>
        /// Unlike Skip and Take, this is eager: converter runs for every element before the method
        /// returns, and the result is a List&lt;TOutput&gt;.
        /// </summary>
        public static IEnumerable<TOutput> ConvertAll<T, TOutput>(this IEnumerable<T> list, F<T, TOutput> converter)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(converter, "converter");

            List<TOutput> newList = new List<TOutput>();
            foreach (T item in list)
                newList.Add(converter(item));
            return newList;
        }

        /// <summary>
        /// Merges array and the extra arrays, keeping the first occurrence of each value in
        /// encounter order; two elements are duplicates when CompareTo returns 0. Each element is
        /// checked against the list by linear search, so the cost grows with the square of the
        /// element count. Example: {3,1,3}.Distinct(new[]{1,2}) gives {3,1,2}.
        /// </summary>
        public static T[] Distinct<T>(this T[] array, params T[][] arrays) where T : IComparable
        {
            Ensure.ArgumentNotNull(array, "array");

            List<T> list = new List<T>();

            foreach (T element in array)
                if (list.FindIndex(delegate(T e) { return e.CompareTo(element) == 0; }) < 0)
                    list.Add(element);

            foreach (T[] range in arrays)
                if (range != null)
                    foreach (T element in range)
                        if (list.FindIndex(delegate(T e) { return e.CompareTo(element) == 0; }) < 0)
                            list.Add(element);
            return list.ToArray();
        }

        /// <summary>
        /// Same merge, with comparer deciding equality instead of the elements' own CompareTo.
        /// </summary>
        public static T[] Distinct<T>(this T[] array, IComparer<T> comparer, params T[][] arrays)
        {
            Ensure.ArgumentNotNull(array, "array");

            List<T> list = new List<T>();

            foreach (T element in array)
                if (list.FindIndex(delegate(T e) { return comparer.Compare(e, element) == 0; }) < 0)
                    list.Add(element);

            foreach (T[] range in arrays)
                if (range != null)
                    foreach (T element in range)
                        if (list.FindIndex(delegate(T e) { return comparer.Compare(e, element) == 0; }) < 0)
                            list.Add(element);
            return list.ToArray();
        }

        /// <summary>
        /// Sequence form; the result is a List&lt;T&gt; filled eagerly, not a lazy sequence.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> list, params IEnumerable<T>[] lists) where T : IComparable
        {
            Ensure.ArgumentNotNull(list, "list");

            List<T> newList = new List<T>();

            foreach (T element in list)
                if (newList.FindIndex(delegate(T e) { return e.CompareTo(element) == 0; }) < 0)
                    newList.Add(element);

            foreach (IEnumerable<T> range in lists)
                if (range != null)
                    foreach (T element in range)
                        if (newList.FindIndex(delegate(T e) { return e.CompareTo(element) == 0; }) < 0)
                            newList.Add(element);
            return newList;
        }

        /// <summary>
        /// Sequence form that takes its equality from comparer, which is checked here along with
        /// list.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> list, IComparer<T> comparer, params IEnumerable<T>[] lists)
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(comparer, "comparer");

            List<T> newList = new List<T>();

            foreach (T element in list)
                if (newList.FindIndex(delegate(T e) { return comparer.Compare(e, element) == 0; }) < 0)
                    newList.Add(element);

            foreach (IEnumerable<T> range in lists)
                if (range != null)
                    foreach (T element in range)
                        if (newList.FindIndex(delegate(T e) { return comparer.Compare(e, element) == 0; }) < 0)
                            newList.Add(element);
            return newList;
        }

        /// <summary>
        /// A List&lt;T&gt; is copied directly with its own ToArray, while any other sequence is
        /// first buffered into a new List&lt;T&gt;. Either way the caller gets a new array.
        /// </summary>
        public static T[] ToArray<T>(this IEnumerable<T> list)
        {
            Ensure.ArgumentNotNull(list, "list");
            if (list is List<T>)
                return ((List<T>)list).ToArray();
            return new List<T>(list).ToArray();
        }

        /// <summary>
        /// Drops null elements; T is limited to reference types so the null test is meaningful.
        /// </summary>
        public static T[] ToArrayExcludeNull<T>(this IEnumerable<T> list) where T : class
        {
            Ensure.ArgumentNotNull(list, "list");
            List<T> newList = new List<T>();
            foreach (T item in list)
                if (item != null)
                    newList.Add(item);
            return newList.ToArray();
        }

        /// <summary>
        /// Ascending shorthand for the overload below.
        /// </summary>
        public static T[] Sort<T, K>(this IEnumerable<T> list, F<T, K> sortKey) where K : IComparable
        {
            return list.Sort(sortKey, true);
        }

        /// <summary>
        /// Sorts a copy of the sequence by the key sortKey returns, leaving the source order
        /// untouched. sortKey is called twice per comparison rather than once per element, so its
        /// cost is paid many times. List&lt;T&gt;.Sort is not stable, so elements with equal keys
        /// may change their relative order.
        /// </summary>
        public static T[] Sort<T, K>(this IEnumerable<T> list, F<T, K> sortKey, bool ascending) where K : IComparable
        {
            Ensure.ArgumentNotNull(list, "list");
            Ensure.ArgumentNotNull(sortKey, "sortKey");

            Comparison<T> qs = delegate(T t1, T t2)
            {
                // Descending order swaps the operands instead of negating the result.
                if (!ascending)
                {
                    K tmp = sortKey(t2);
                    return tmp.CompareTo(sortKey(t1));
                }
                return sortKey(t1).CompareTo(sortKey(t2));
            };

            List<T> newList = new List<T>(list);
            newList.Sort(qs);
            return newList.ToArray();
        }

        /// <summary>
        /// Returns the first element, or null for an empty sequence; a sequence whose first element
        /// is null gives the same result.
        /// </summary>
        public static T FirstOrNull<T>(this IEnumerable<T> list) where T : class
        {
            Ensure.ArgumentNotNull(list, "list");
            foreach (T item in list)
                return item;
            return null;
        }

        /// <summary>
        /// Formats the sequence as "[a, b, c]" using toString per element. A null sequence gives
        /// "&lt;null&gt;", and null elements are written as "&lt;null&gt;" without calling
        /// toString. toString is checked before the null-list case, so a null formatter is rejected
        /// even when list is null.
        /// </summary>
        public static String ToString<T>(this IEnumerable<T> list, F<T, string> toString)
        {
            Ensure.ArgumentNotNull(toString, "toString");
            if (list == null)
                return "<null>";
            // Value types cannot be null, so the null test is skipped for them.
            bool isValueTypeT = typeof(T).IsValueType;

            String str = "";
            foreach (T item in list)
                {
                if (str.Length > 0)
                    str += ", ";

                if (!isValueTypeT && item == null)
                    str += "<null>";
                else
                    str += toString(item);
                }
            return "[" + str + "]";
        }

        /// <summary>
        /// Decodes data with encoding and splits it with StreamReader.ReadLine, which ends lines at
        /// \n, \r or \r\n. Example: "a\r\nb\n" yields {"a", "b"}, with no empty entry after the
        /// final line break.
        /// </summary>
        public static String[] ReadAllLines(this Byte[] data, Encoding encoding)
        {
            Ensure.ArgumentNotNull(data, "data");
            List<string> lines = new List<string>();
            using(StreamReader sr = new StreamReader(new MemoryStream(data), encoding))
            {
                string line;
                while((line = sr.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// This is an iterator, so the null check runs only when enumeration starts, not when Skip
        /// is called. A count of zero or less yields every element.
        /// </summary>
        public static IEnumerable<T> Skip<T>(this IEnumerable<T> list, int count)
        {
            Ensure.ArgumentNotNull(list, "list");
            foreach(T element in list)
                if (count > 0)
                    count--;
                else 
                    yield return element;
        }

        /// <summary>
        /// Also deferred. The counter is tested before each yield, so after count elements it still
        /// pulls one more from the source before breaking. Example: count 2 yields the first two
        /// elements and reads the third only to stop.
        /// </summary>
        public static IEnumerable<T> Take<T>(this IEnumerable<T> list, int count)
        {
            Ensure.ArgumentNotNull(list, "list");
            foreach(T element in list)
                if (count-- <= 0)
                    break;
                else
                    yield return element;
        }

        /// <summary>
        /// Not an iterator, so both arguments are checked immediately; the concatenation itself
        /// happens lazily each time the result is enumerated.
        /// </summary>
        public static IEnumerable<T> ConcatDeferred<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            Ensure.ArgumentNotNull(first, "first");
            Ensure.ArgumentNotNull(second, "second");
            return new ConcatedEnumerations<T>(first, second);
        }

        /// <summary>
        /// Holds the two sources and, on every enumeration, walks the first to its end and then the
        /// second, re-enumerating both each time.
        /// </summary>
        private class ConcatedEnumerations<T> : IEnumerable<T>
        {
            readonly IEnumerable<T> _First;
            readonly IEnumerable<T> _Second;

            public ConcatedEnumerations(IEnumerable<T> first, IEnumerable<T> second)
            {
                _First = first;
                _Second = second;
            }

            #region IEnumerable Members

            /// <summary>
            /// The non-generic enumerator forwards to the generic one, so both interfaces walk the
            /// same sequence.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            #endregion

            #region IEnumerable<T> Members

            public IEnumerator<T> GetEnumerator()
            {
                foreach (T element in _First)
                    yield return element;

                foreach (T element in _Second)
                    yield return element;
            }

            #endregion
        }
    }
}
