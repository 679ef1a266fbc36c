/*
 * Small helpers for lists, arrays, a transform's children and picking or zeroing Vector3
 * components.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static T LastItem<T>(this List<T> list)
    {
        // Throws ArgumentOutOfRangeException on an empty list.
        return list[list.Count - 1];
    }

    public static T RandomItem<T>(this T[] array)
    {
        // Integer Random.Range excludes its max, so any index 0..Length-1 can come up; an empty
        // array gives index 0 and throws.
        return array[Random.Range(0, array.Length)];
    }

    public static T RandomItem<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The direct children.
    /// </summary>
    public static Transform[] Childs(this Transform transform)
    {
        var childs = new Transform[transform.childCount];
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i);
        }
        return childs;
    }

    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static Vector3 Y(this Vector3 v)
    {
        // (1, 2, 3) gives (0, 2, 0).
        return new Vector3(0, v.y, 0);
    }

    public static Vector3 XY(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 YZ(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    /// <summary>
    /// This y, with x and z from xz.
    /// </summary>
    public static Vector3 Y(this Vector3 v, Vector3 xz)
    {
        // (1, 2, 3).Y((4, 5, 6)) gives (4, 2, 6).
        return new Vector3(xz.x, v.y, xz.z);
    }
}
