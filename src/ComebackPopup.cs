/*
 * Shows the comeback coin amount and grants it on claim. While the popup is open, characters are
 * hidden under the key ComebackPopup, and they are shown again after claiming. The amount is read
 * with the same key and default of 1000 that ComebackManager uses.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ComebackPopup : BasePopup
{
    [Inject]
    private ComebackManager _comebackManager;
    [Inject]
    private GameConfigurationManager _configurationManager;
    [Inject]
    private CharacterManager _characterManager;
    [SerializeField]
    private Text CoinNumber;
    [SerializeField]
    private Button ClaimButton;

    private void Start()
    {
        ClaimButton.onClick.AddListener(Claim);
        CoinNumber.text = _configurationManager.GetIntConfiguration("Comeback.Coin", 1000).ToString();
        _characterManager.HideCharacters("ComebackPopup");
    }

    private void Claim()
    {
        _comebackManager.GiveReward();
        PopupManager.Hide<ComebackPopup>();
        _characterManager.ShowCharacters("ComebackPopup");
    }
}
