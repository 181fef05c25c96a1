/*
 * Consumes the input list, leaving it empty, and returns a new list holding the same items.
 */
using System;
using System.Collections.Generic;

//按权重随机排序（不放回抽取）：权重越大越可能排在前面，[0] 即抽中的一项
public static class WeightedOrder
{
    public static List<T> Sort<T>(List<T> list, Func<T, int> weight)
    {
        List<T> result = new List<T>();
        while (list.Count > 0)
        {
            int total = 0;
            for (int i = 0; i < list.Count; i++)
            {
                total += weight(list[i]);
            }
            int random = UnityEngine.Random.Range(0, total);
            int k = 0;
            // Subtracts weights until random falls inside one. With weights 1 and 3 and random 2,
            // the first is skipped (2 >= 1, leaving 1) and the second is picked; the last item is
            // the fallback.
            while (k < list.Count - 1 && random >= weight(list[k]))
            {
                random -= weight(list[k]);
                k++;
            }
            result.Add(list[k]);
            list.RemoveAt(k);
        }
        return result;
    }
}
