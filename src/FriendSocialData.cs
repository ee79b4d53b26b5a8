/// <summary>
/// What a social vendor tells about one account.
/// </summary>
public class FriendSocialData
{
    public string Id { get; set; }
    public string Name { get; set; }

    public FriendSocialData(string id, string name)
    {
        Id = id;
        Name = name;
    }
}
