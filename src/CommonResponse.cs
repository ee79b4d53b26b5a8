/*
 * Holds the common JSON reply fields, an error flag and a message; IntListResponse adds a list of
 * integers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class CommonResponse
{
    public bool error;
    public string message;
}

public class IntListResponse : CommonResponse
{
    public List<int> data;
}
