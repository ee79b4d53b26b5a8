using System;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a time span as a clock on the Text of its object; the caller counts it down.
/// </summary>
[RequireComponent(typeof(Text))]
public class TimeSpanUI : MonoBehaviour
{
    public void SetTimeSpan(TimeSpan span)
    {
        GetComponent<Text>().text = TimeUtils.ToClockText(span);
    }
}
