/*
 * Task that reads its Duration parameter in minutes and stores it in seconds.
 */
using com.calnero.core.objective;
using UnityEngine;

public class PayXStarWaitYMinute : TaskBase
{
    public static string YParameterName = "Duration";
    public float duration;
    public override void PrepareParameters()
    {
        base.PrepareParameters();
        // Parsing with the invariant culture means a value such as "1.5" reads the same on every
        // device, giving 1.5 * 60 = 90 seconds.
        duration = float.Parse(parameters[YParameterName], System.Globalization.CultureInfo.InvariantCulture) * 60;
    }
}
