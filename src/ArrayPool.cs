/*
 * Keeps, for each element type, a static list of size buckets whose arrays are allocated only when
 * first requested. GetArray returns the first bucket large enough for a size. The AddArray
 * overloads register bucket sizes in advance, either linearly or geometrically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class ArrayPool<T> where T : new()
{
    public struct FixedArrayInfo<T1> where T1 : new()
    {
        public int fixedSize;
        public T1[] array;
    }

    /// <summary>
    /// The list is searched in insertion order, so the first bucket that fits is returned, not the
    /// smallest one.
    /// </summary>
    static List<FixedArrayInfo<T>> m_fixedArrays;
    static ArrayPool()
    {
        ArrayPool<T>.m_fixedArrays = new List<FixedArrayInfo<T>>();
    }

    public static void AddArray(int minSize, int maxSize, int step)
    {
        for (int i = minSize; i < maxSize; i += step)
        {
            var fixedArr = ArrayPool<T>.GetArray(i);
            // A zero size means no existing bucket can hold i. When a bucket can, GetArray has
            // already allocated its array as a side effect of this check.
            if (fixedArr.fixedSize == 0)
            {
                FixedArrayInfo<T> val = new FixedArrayInfo<T>();
                val.fixedSize = i;
                ArrayPool<T>.m_fixedArrays.Add(val);
            }
        }
    }

    public static void AddArray(int minSize, int maxSize, int baseStep, int ratio)
    {
        for (int i = minSize; i < maxSize; i++)
        {
            var step = baseStep;
            FixedArrayInfo<T> val = new FixedArrayInfo<T>();
            val.fixedSize = step;
            ArrayPool<T>.m_fixedArrays.Add(val);
            // The sizes grow geometrically over maxSize - minSize buckets, with no duplicate
            // check. For example, baseStep 4 and ratio 2 over three passes give 4, 8 and 16.
            baseStep *= ratio;
        }
    }

    public static void Clear()
    {
        ArrayPool<T>.m_fixedArrays.Clear();
    }

    public static FixedArrayInfo<T> GetArray(int size)
    {
        FixedArrayInfo<T> result = new FixedArrayInfo<T>();
        for (int i = 0, count = ArrayPool<T>.m_fixedArrays.Count; i < count; i++)
        {
            FixedArrayInfo<T> val = ArrayPool<T>.m_fixedArrays[i];
            if (val.fixedSize >= size)
            {
                if (val.array == null)
                {
                    val.array = new T[val.fixedSize];
                    // The struct is a copy, so it is written back into the list to keep the
                    // allocation.
                    ArrayPool<T>.m_fixedArrays[i] = val;
                }
                return val;
            }
        }
        // The default value, with fixedSize 0 and a null array, is returned when no bucket is
        // large enough.
        return result;
    }
}
