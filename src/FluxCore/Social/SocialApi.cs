using System;
using SignIn;

namespace FluxCore.Social
{
    /// <summary>
    /// The player's session with one social vendor. IsReady once the vendor's sign-in is set up;
    /// IsActive while a signed-in account is linked to the player. isReconnectNeeded: the player
    /// was connected but the session is gone (logged out, or another account signed in on the
    /// device).
    /// </summary>
    public class SocialApi
    {
        /// <summary>
        /// Fired each time a login succeeds (SocialApiManager).
        /// </summary>
        public Action OnLoginSuccess;

        public VendorType VendorType { get; protected set; }
        public bool IsReady { get; protected set; }
        public bool IsActive { get; protected set; }
        public bool isReconnectNeeded { get; set; }

        public SocialApi(VendorType vendorType)
        {
            VendorType = vendorType;
        }

        public virtual void Init()
        {
            IsReady = true;
        }

        /// <summary>
        /// The vendor's account: with the sign-in dialog when interactive, else the device's
        /// session; null when nobody signs in.
        /// </summary>
        public SignInAccount SignIn(bool interactive)
        {
            return interactive ? SignInService.LogIn() : SignInService.CurrentAccount;
        }

        /// <summary>
        /// The account is linked to the player: the session is on.
        /// </summary>
        public virtual void Activate(SignInAccount account)
        {
            IsActive = true;
            isReconnectNeeded = false;
        }

        public virtual void LogOut()
        {
            SignInService.LogOut();
            IsActive = false;
        }

        /// <summary>
        /// What the vendor tells about one of its accounts.
        /// </summary>
        public FriendSocialData GetSocialData(string accountId)
        {
            var account = SignInService.GetAccount(accountId);
            return new FriendSocialData(VendorType, account.Id, account.Name);
        }
    }
}
