/*
 * Shows a friend's picture in an Image, either from the picture already on FriendInfo or by
 * loading it in a coroutine. It subscribes to the injected FriendManager on Start, unsubscribes on
 * destroy, and redraws when a FacebookGame vendor is added. SetData only stores the friend, so the
 * picture appears on Start or on a later vendor event.
 */
using FluxCore.Social;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

public class SocialFriendAvatar : MonoBehaviour, IFriendVendorSubscriber
{
  [Inject] 
  private FriendManager _friendManager;
  [SerializeField] protected Image Avatar;

  private FriendInfo _friendInfo;
  
  protected void Start()
  {
    RefreshAvatar();
    Subscribe();
  }

  protected void OnDestroy()
  {
    CancelSubscription();
  }

  public void SetData(FriendInfo friendInfo)
  {
    _friendInfo = friendInfo;
  }

  public FriendInfo GetData()
  {
    return _friendInfo;
  }

  public void Subscribe()
  {
    _friendManager.AddDelegate(this);
  }

  public void CancelSubscription()
  {
    // _friendManager may be unset if injection did not run.
    if (_friendManager != null)
    {
      _friendManager.RemoveDelegate(this);
    }
  }

  public void FriendVendorAdded(VendorType vendor)
  {
    if (vendor == VendorType.FacebookGame)
    {
      RefreshAvatar();
    }
  }

  private void RefreshAvatar()
  {
    if (_friendInfo == null)
    {
      return;
    }
    
    if (_friendInfo.Picture != null)
    {
      SetAvatar();
    }
    else
    {
      // Requests a 130 by 130 picture and calls SetAvatar when the load finishes.
      StartCoroutine(_friendInfo.LoadFriendPicture(SetAvatar, 130, 130, TextureFormat.ARGB32));
    }
  }

  private void SetAvatar()
  {
    // The load can finish without a picture, so the sprite is replaced only when one exists.
    if (_friendInfo.Picture != null)
    {
      // The rect matches the requested 130 pixel size, and the pivot sits at the center.
      Avatar.sprite = Sprite.Create(_friendInfo.Picture,
        new Rect(0, 0, 130, 130),
        Vector2.one / 2);
    }
  }
}
