/// <summary>
/// Serializable character record: identity, ordering, unlock and customer flags, plus the profile
/// text fields such as job, likes and motto.
/// </summary>
[System.Serializable]
public class CharacterInfo
{
    public string Id;
    public string Name;
    public string TemplateName;
    public int Order;
    public bool IsUnlockable;
    public bool IsCustomer;
    
    public int Age;
    public string Job;
    public string Zodiac;
    public string Likes;
    public string Dislikes;
    public string Motto;
    public string Description;
}
