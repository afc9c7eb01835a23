using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Helper
{
    /// <summary>
    /// A random element of the list, or the default value when the list is empty.
    /// </summary>
    public static T GetRandomElement<T>(List<T> list)
    {
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Coroutine that waits the given seconds of scaled time, then calls the action.
    /// </summary>
    public static IEnumerator Wait(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
