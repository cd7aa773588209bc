/*
 * Generic helpers that treat plain arrays as growable lists. Add and both removals build a new
 * array and assign it through ref, so the caller's variable sees the result while other references
 * keep the old array. Contains and IndexOf scan linearly using Equals.
 */
using System;

public sealed class ArraysUtil
{
    public static void Add<T>(ref T[] array, T item)
    {
        T[] temp = new T[array.Length + 1];
        for (int i = 0; i < array.Length; i++)
        {
            temp[i] = array[i];
        }

        // The new item fills the extra last slot; for example, [a,b] plus c gives [a,b,c].
        temp[array.Length] = item;
        array = temp;
    }

    public static bool Contains<T>(T[] array, T item)
    {
        for (int i = 0, len = array.Length; i < len; i++)
        {
            // Equals is called on each element, so a null element throws NullReferenceException.
            if (array[i].Equals(item))
                return true;
        }

        return false;
    }

    public static int IndexOf<T>(T[] array, T value)
    {
        for (int i = 0, len = array.Length; i < len; i++)
        {
            if (array[i].Equals(value))
                return i;
        }

        return -1;
    }

    public static void Remove<T>(ref T[] array, T item)
    {
        // Only the first match is removed, so removing b from [a,b,b] gives [a,b]. If there is no
        // match, the array is left untouched.
        int index = IndexOf(array, item);

        if (index < 0)
            return;

        int destIndex = 0;
        T[] newArray = new T[array.Length - 1];
        
        for (int i = 0, len = array.Length; i < len; i++)
        {
            if (i != index)
            {
                newArray[destIndex++] = array[i];
            }
        }

        array = newArray;
    }

    public static void RemoveAt<T>(ref T[] array, int index)
    {
        // An out-of-range index is ignored and the array is left as it was.
        if (index < 0 || index >= array.Length)
            return;

        int destIndex = 0;
        T[] newArray = new T[array.Length - 1];

        for (int i = 0, len = array.Length; i < len; i++)
        {
            if (i != index)
            {
                newArray[destIndex++] = array[i];
            }
        }

        array = newArray;
    }
}
