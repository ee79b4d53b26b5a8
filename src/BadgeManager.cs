using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The red dots of the UI: badge keys such as "taskpopup.todo" that stay on, across restarts, from
/// when something new appears until the place showing it is opened. Each IBadgeSubscriber is told
/// when the badge it names turns on or off.
/// </summary>
public class BadgeManager : BaseManager<BadgeManager>
{
    private const string PrefsKey = "Badges";

    private HashSet<string> _badges;

    protected override bool IsUseAssetLoader => false;

    private HashSet<string> Badges => _badges ?? (_badges = new HashSet<string>(JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString(PrefsKey, "[]"))));

    public bool HasBadge(string badgeKey)
    {
        return Badges.Contains(badgeKey);
    }

    public void AddBadge(string badgeKey)
    {
        if (Badges.Add(badgeKey))
        {
            Changed(badgeKey, true);
        }
    }

    public void ClearBadge(string badgeKey)
    {
        if (Badges.Remove(badgeKey))
        {
            Changed(badgeKey, false);
        }
    }

    private void Changed(string badgeKey, bool state)
    {
        PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(Badges.ToList()));
        foreach (var subscriber in Subscribers.OfType<IBadgeSubscriber>().Where(s => s.GetBadgeName() == badgeKey).ToList())
        {
            subscriber.OnBadgeStateChanged(state);
        }
    }
}
