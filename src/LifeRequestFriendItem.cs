/*
 * One selectable friend row. SetData fills the avatar, the name and a level label from a
 * FriendInfo, and each change of the row's toggle is forwarded through OnSelect with that friend
 * and the new state.
 */
using System;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization.ui;

public class LifeRequestFriendItem : MonoBehaviour
{
    [SerializeField]
    protected SocialFriendAvatar Avatar;
    [SerializeField]
    protected SocialFriendNameLabel FriendNameLabel;
    [SerializeField]
    protected LocalizedLabelUI FriendLevel;
    [SerializeField]
    protected Toggle CheckMark;

    private FriendInfo _friendInfo;

    public event Action<FriendInfo, bool> OnSelect;

    protected void Start()
    {
        CheckMark.onValueChanged.AddListener(OnToggleChanged);
    }

    private void OnToggleChanged(bool isSelected)
    {
        // Bubble to controller
        if (OnSelect != null)
        {
            OnSelect(_friendInfo, isSelected);
        }
    }

    public void SetState(bool isSelected)
    {
        // Setting isOn raises onValueChanged when the value changes, so OnSelect also fires for
        // select-all changes.
        CheckMark.isOn = isSelected;
    }

    public bool IsSelected()
    {
        return CheckMark.isOn;
    }

    public FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }

    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;

        FriendNameLabel.SetData(_friendInfo);
        // Replacement pair: the key Level with the friend's level as text.
        FriendLevel.SetReplacementList(new[] { "Level", _friendInfo.CommonData.Level.ToString() });
        Avatar.SetData(_friendInfo);
    }
}
