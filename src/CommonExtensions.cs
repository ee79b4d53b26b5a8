using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Match3;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Extension methods used all over the game: coroutine helpers on behaviours, list picks, parsing
/// and transform shortcuts.
/// </summary>
public static class CommonExtensions
{
    public static void WaitUntilWithCallback(this MonoBehaviour behaviour, Func<bool> predicate, Action callback)
    {
        behaviour.StartCoroutine(WaitUntilRoutine(predicate, callback));
    }

    /// <summary>
    /// Runs the routine on the behaviour and calls back when it has finished.
    /// </summary>
    public static void WaitWithCallback(this MonoBehaviour behaviour, IEnumerator routine, Action callback)
    {
        behaviour.StartCoroutine(ThenRoutine(routine, callback));
    }

    public static void CallEndOfFrame(this MonoBehaviour behaviour, Action action)
    {
        behaviour.StartCoroutine(ThenRoutine(EndOfFrame(), action));
    }

    public static void CallAfterNFrame(this MonoBehaviour behaviour, int frames, Action action)
    {
        behaviour.StartCoroutine(ThenRoutine(Frames(frames), action));
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    /// <summary>
    /// A uniformly drawn element; default when the list is empty.
    /// </summary>
    public static T GetRandomElement<T>(this IList<T> list)
    {
        return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// An element drawn in proportion to its weight (zero and negative weights never); default when
    /// none can be drawn.
    /// </summary>
    public static T GetWeightedRandom<T>(this IList<T> list) where T : IWeighted
    {
        var total = list.Sum(item => Math.Max(0, item.GetWeight()));
        if (total <= 0)
        {
            return default(T);
        }

        var pick = Random.Range(0, total);
        foreach (var item in list)
        {
            var weight = Math.Max(0, item.GetWeight());
            if (pick < weight)
            {
                return item;
            }

            pick -= weight;
        }

        return default(T);
    }

    /// <summary>
    /// The elements that share the highest priority, in list order.
    /// </summary>
    public static List<T> GetMostPrioritised<T>(this IList<T> list) where T : IPrioritised
    {
        if (list.Count == 0)
        {
            return new List<T>();
        }

        var highest = list.Max(item => item.GetPriority());
        return list.Where(item => item.GetPriority() == highest).ToList();
    }

    public static T PopAt<T>(this List<T> list, int index)
    {
        var item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static int ParseOrDefault(this string value, int defaultValue = 0)
    {
        int result;
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    /// <summary>
    /// Rounds up to the given number of decimal digits: 1.231 with 2 gives 1.24.
    /// </summary>
    public static float RoundUp(this float value, int digits)
    {
        var scale = Math.Pow(10, digits);
        return (float)(Math.Ceiling(Math.Round(value * scale, 4)) / scale);
    }

    public static void SetPositionX(this Transform transform, float x)
    {
        var position = transform.position;
        transform.position = new Vector3(x, position.y, position.z);
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        var position = transform.position;
        transform.position = new Vector3(position.x, y, position.z);
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        var position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, position.y, z);
    }

    public static void SetAnchoredPositionY(this RectTransform transform, float y)
    {
        transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, y);
    }

    public static RectTransform AsRectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }

    /// <summary>
    /// The rect of a RectTransform; an empty rect for a plain transform.
    /// </summary>
    public static Rect GetRect(this Transform transform)
    {
        var rectTransform = transform as RectTransform;
        return rectTransform != null ? rectTransform.rect : new Rect();
    }

    /// <summary>
    /// "Root/Child/Leaf" from the scene root down to the transform.
    /// </summary>
    public static string GetHierarchyPath(this Transform transform)
    {
        var path = new StringBuilder(transform.name);
        for (var parent = transform.parent; parent != null; parent = parent.parent)
        {
            path.Insert(0, parent.name + "/");
        }

        return path.ToString();
    }

    public static bool IsWall(this ObstacleType type)
    {
        return type == ObstacleType.WallLeft || type == ObstacleType.WallRight ||
               type == ObstacleType.WallUp || type == ObstacleType.WallDown;
    }

    private static IEnumerator WaitUntilRoutine(Func<bool> predicate, Action callback)
    {
        yield return new WaitUntil(predicate);
        callback();
    }

    private static IEnumerator ThenRoutine(IEnumerator routine, Action callback)
    {
        yield return routine;
        callback();
    }

    private static IEnumerator EndOfFrame()
    {
        yield return new WaitForEndOfFrame();
    }

    private static IEnumerator Frames(int frames)
    {
        yield return new WaitForFrame(frames);
    }
}
