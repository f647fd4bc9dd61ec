/*
 * Sorts transforms, or enemies through their transforms, nearest first by squared distance to
 * target; the enemy overload sorts the transforms, then maps each back with Array.Find.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RE2Utility
{
    public static class RE2TransformUtils
    {
        public static void SortTransforms(ref Transform[] array, Transform target)
        {
            List<Transform> transforms = new List<Transform>();
            transforms.AddRange(array);
            // CeilToInt turns the float difference into the comparer's int, so differences in (-1,
            // 0] count as ties: 4.0 against 4.5 gives ceil(-0.5) = 0.
            transforms.Sort((Transform c1, Transform c2) => Mathf.CeilToInt(
                (target.position - c1.position).sqrMagnitude -
                (target.position - c2.position).sqrMagnitude));

            array = transforms.ToArray();
        }

        public static void SortTransforms(ref RE2EnemyBase[] array, Transform target)
        {
            Transform[] transform = new Transform[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                transform[i] = array[i].transform;
            }
            SortTransforms(ref transform, target);
            RE2EnemyBase[] enemies = (RE2EnemyBase[])array.Clone();
            for (int i = 0; i < transform.Length; i++)
            {
                Transform sorted = transform[i];
                array[i] = Array.Find(enemies, e => e.transform == sorted);
            }
        }
    }
}
