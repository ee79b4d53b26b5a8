using SignIn;

namespace FluxCore.Social.Facebook
{
    /// <summary>
    /// Facebook's game login; selfSocialData is what Facebook tells about the player while
    /// connected.
    /// </summary>
    public class FacebookApi : SocialApi
    {
        public FriendSocialData selfSocialData { get; private set; }

        public FacebookApi() : base(VendorType.FacebookGame)
        {
        }

        public override void Activate(SignInAccount account)
        {
            base.Activate(account);
            selfSocialData = GetSocialData(account.Id);
        }

        public override void LogOut()
        {
            base.LogOut();
            selfSocialData = null;
        }
    }
}
