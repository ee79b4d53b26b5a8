/*
 * Holds string lists for gifts received, sent and requested, serialized to JSON under short keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


public class SocialInteractionData
{
    [JsonProperty("grl")] public List<string> giftReceivedList = new List<string>();
    [JsonProperty("gsl")] public List<string> giftSentList = new List<string>();
    [JsonProperty("grsl")] public List<string> giftReqestSentList = new List<string>();

    public void ResetData()
    {
        // Empties the existing lists in place instead of replacing them.
        giftReceivedList.Clear();
        giftSentList.Clear();
        giftReqestSentList.Clear();
    }
}
