/// <summary>
/// What a social vendor tells about one account.
/// </summary>
public class FriendSocialData
{
    public VendorType Vendor { get; set; }
    public string Id { get; set; }
    public string Name { get; set; }

    public FriendSocialData(VendorType vendor, string id, string name)
    {
        Vendor = vendor;
        Id = id;
        Name = name;
    }
}
