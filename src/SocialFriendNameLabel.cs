/*
 * Fills the FriendName placeholder of a localized label with a friend's name, preferring the
 * FacebookGame social name and falling back to the common name. It subscribes to the injected
 * FriendManager on Start, unsubscribes on destroy, and refreshes the name when a FacebookGame
 * vendor is added.
 */
using FluxCore.Social;
using Zenject;
using UnityEngine;
using com.calnero.localization.ui;

public class SocialFriendNameLabel : MonoBehaviour, IFriendVendorSubscriber
{
  [Inject]
  private FriendManager _friendManager;
  [SerializeField] protected LocalizedLabelUI Label;

  private FriendInfo _friendInfo;

  protected void Start()
  {
    Subscribe();
  }

  protected void OnDestroy()
  {
    CancelSubscription();
  }

  public void SetTranslationKey(string translationKey)
  {
    Label.SetLocalizationTextKey(translationKey);
  }

  public void SetData(FriendInfo friendInfo)
  {
    _friendInfo = friendInfo;
    // Setting data updates the label at once, unlike SocialFriendAvatar, which waits for Start.
    UpdateName();
  }

  public void Subscribe()
  {
    _friendManager.AddDelegate(this);
  }

  public void CancelSubscription()
  {
    if (_friendManager != null)
    {
      _friendManager.RemoveDelegate(this);
    }
  }

  public void FriendVendorAdded(VendorType vendor)
  {
    if (vendor == VendorType.FacebookGame)
    {
      UpdateName();
    }
  }

  private void UpdateName()
  {
    if (_friendInfo == null)
    {
      // With no friend set, the label keeps its current replacement.
      return;
    }

    FriendSocialData friendData = _friendInfo.GetFriendSocialData(VendorType.FacebookGame);
    // The array pairs the placeholder key with the name that replaces it.
    Label.SetReplacementList(new string[]
        {"FriendName", friendData == null ? _friendInfo.CommonData.Name : friendData.Name});
  }
}
