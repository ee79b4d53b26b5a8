/*
 * Fills one friend row in a list. Init stores the friend and whether the row is the player's own,
 * and Start, which Unity runs later, reads that state: it tints three images for the player's own
 * row, then sets the rank, name, level and avatar. Init must be called before Start, or the friend
 * is null when Start reads it.
 */
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization.ui;

public class TaskFriendItem : MonoBehaviour
{
    [SerializeField] private SocialFriendAvatar Avatar;
    [SerializeField] private SocialFriendNameLabel FriendNameLabel;
    [SerializeField] private LocalizedLabelUI FriendLevel;
    [SerializeField] private Text Rank;
    [SerializeField] private Image BackgroundImage;
    [SerializeField] private Image DividerImage;
    [SerializeField] private Image AvatarFrameImage;
    [SerializeField] private Color selfColorAdjustment;
    private FriendInfo _friendInfo;
    private bool _self;

    public void Init(FriendInfo friendInfo, bool self)
    {
        _friendInfo = friendInfo;
        _self = self;
    }

    private void Start()
    {
        if (_self)
        {
            BackgroundImage.color = selfColorAdjustment;
            DividerImage.color = selfColorAdjustment;
            AvatarFrameImage.color = selfColorAdjustment;
        }
        // The rank comes from the row's position among its siblings, plus one. For example, the
        // third child shows "3", so the parent must already hold the rows in ranked order.
        Rank.text = (transform.GetSiblingIndex() + 1).ToString();
        FriendNameLabel.SetData(_friendInfo);
        FriendLevel.SetReplacementList("Level", _friendInfo.CommonData.Level.ToString());
        Avatar.SetData(_friendInfo);
    }
}
