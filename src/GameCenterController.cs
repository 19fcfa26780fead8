using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reports game events to the analytics service; here the report goes to the log.
/// </summary>
public class GameCenterController
{
    public static void ReportEvent(string name, Hashtable parameters)
    {
        var values = parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k]);
        Debug.Log("Event " + name + " " + string.Join(", ", values));
    }
}
