/*
 * Static helpers that switch GameObjects on or off by index or by count, and shuffle lists in
 * place with UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 常用的物件開關與亂數工具。
/// </summary>
public static class ValueHandle
{
    //只開啟第 index 個，其他關閉(index 超出範圍就全部關閉)
    public static void ListObjectAssignOpen(GameObject[] objs, int index)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            // An index of -1, or one past the end, matches no i, so every object is turned off.
            objs[i].SetActive(i == index);
        }
    }

    public static void ListObjectAssignOpen(List<GameObject> objs, int index)
    {
        // The array copy holds the same references, so the list's own objects are switched.
        ListObjectAssignOpen(objs.ToArray(), index);
    }

    //開啟前 count 個，其他關閉
    public static void ListObjectQuantityOpen(GameObject[] objs, int count)
    {
        for (int i = 0; i < objs.Length; i++)
        {
            // A count of 0 turns every object off; a count at or above the length turns every
            // object on.
            objs[i].SetActive(i < count);
        }
    }

    //原地洗牌(Fisher-Yates)，用 Unity 的亂數，固定種子時結果可重現
    public static void RandomArray<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The integer upper bound is exclusive, so i + 1 lets an element stay in place; lists
            // of 0 or 1 items are left unchanged.
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
