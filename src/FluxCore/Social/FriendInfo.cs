using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SignIn;
using UnityEngine;

namespace FluxCore.Social
{
    /// <summary>
    /// A player the player knows: server id, saved "Common" data and what each vendor tells about
    /// them.
    /// </summary>
    public class FriendInfo
    {
        private readonly Dictionary<VendorType, FriendSocialData> _socialData = new Dictionary<VendorType, FriendSocialData>();

        public string Id { get; set; }
        public FluxCommonData CommonData { get; set; }
        /// <summary>
        /// The profile picture, once LoadFriendPicture got it.
        /// </summary>
        public Texture2D Picture { get; set; }

        public FriendInfo(string id, FluxCommonData commonData, FriendSocialData socialData)
        {
            Id = id;
            CommonData = commonData;
            if (socialData != null)
            {
                _socialData[socialData.Vendor] = socialData;
            }
        }

        /// <summary>
        /// What vendor tells about this friend, or null.
        /// </summary>
        public FriendSocialData GetFriendSocialData(VendorType vendor)
        {
            FriendSocialData data;
            return _socialData.TryGetValue(vendor, out data) ? data : null;
        }

        /// <summary>
        /// Keeps a vendor's data; true when the vendor is new for this friend.
        /// </summary>
        public bool SetFriendSocialData(FriendSocialData data)
        {
            var added = !_socialData.ContainsKey(data.Vendor);
            _socialData[data.Vendor] = data;
            return added;
        }

        /// <summary>
        /// Gets the picture of a vendor account (arrives on a later frame), then calls onLoaded; no
        /// picture without vendor data.
        /// </summary>
        public IEnumerator LoadFriendPicture(Action onLoaded, int width, int height, TextureFormat format)
        {
            yield return null;
            var account = _socialData.Values.FirstOrDefault();
            if (account != null)
            {
                Picture = SignInService.GetPicture(account.Id, width, height, format);
            }

            onLoaded?.Invoke();
        }
    }
}
