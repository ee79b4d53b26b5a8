/*
 * Debug panel that lists character templates and their animation enter parameters in two
 * dropdowns, then plays the chosen animation on a fresh character instance. Start fills the
 * character dropdown from the injected info manager. It also refreshes the animation list whenever
 * the character selection changes. A refresh creates or gets the character only to read its
 * animations, then destroys it again. Each Play press destroys the character spawned by the
 * previous press, tracked in _previousCharacterName, before it creates a new instance. Exit
 * destroys the selected character and then this panel's GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CheatAnimation : MonoBehaviour
{
    [Inject]
    private CharacterInfoManager _characterInfoManager;

    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private PopupManager _popupManager;

    [SerializeField]
    private Dropdown CharacterDropdown;

    [SerializeField]
    private Dropdown AnimationDropdown;

    [SerializeField]
    private InputField RotationInput;

    [SerializeField]
    private Toggle PlayAllAnimationToggle;

    [SerializeField]
    private Button PlayButton;

    [SerializeField]
    private Button ExitButton;

    /// <summary>
    /// Index-aligned with CharacterDropdown's options, so a dropdown value indexes this list
    /// directly; only templates with a non-empty name are kept.
    /// </summary>
    List<string> _characterNames;
    /// <summary>
    /// Index-aligned with AnimationDropdown's options; rebuilt by UpdateAnimationList and walked in
    /// order by the play-all path.
    /// </summary>
    List<string> _animationNames;
    /// <summary>
    /// Character spawned by the last Play press, destroyed on the next press so that only one
    /// preview instance exists at a time.
    /// </summary>
    string _previousCharacterName;

    public void Awake()
    {
        // Created in Awake so the lists exist before Start and the dropdown listener fill them.
        _characterNames = new List<string>();
        _animationNames = new List<string>();
        CharacterDropdown.ClearOptions();
        AnimationDropdown.ClearOptions();
        PlayAllAnimationToggle.isOn = false;
    }

    public void Start()
    {
        foreach (var info in _characterInfoManager.GetCharacters())
        {
            if (String.IsNullOrEmpty(info.TemplateName) == false)
            {
                _characterNames.Add(info.TemplateName);
            }
        }

        CharacterDropdown.AddOptions(_characterNames);
        // Fills the animation list for the initially selected character; the listener registered
        // below covers only later changes.
        UpdateAnimationList();
        CharacterDropdown.onValueChanged.AddListener((value) =>
        {
            UpdateAnimationList();
        });
        PlayButton.onClick.AddListener(ApplyCheat);
        ExitButton.onClick.AddListener(ExitCheat);
    }

    public void UpdateAnimationList()
    {
        try
        {
            AnimationDropdown.ClearOptions();
            _animationNames.Clear();
            // The dropdown value maps to a name because the options were added from
            // _characterNames in the same order.
            string characterName = _characterNames[CharacterDropdown.value];
            var character = _characterManager.CreateOrGetCharacter(characterName);
            var allAnimations = character.GetAnimations();
            foreach (var animation in allAnimations)
            {
                if (String.IsNullOrEmpty(animation.EnterParameter) == false)
                {
                    _animationNames.Add(animation.EnterParameter);
                }
            }
            // The character was needed only to read its animation states, so it is destroyed
            // before the options are shown.
            _characterManager.DestroyCharacter(characterName);
            AnimationDropdown.AddOptions(_animationNames);
        }
        catch (ZenjectException e)
        {
            Debug.Log(e.Message);
        }
    }

    public void ApplyCheat()
    {
        try
        {
            string characterName = _characterNames[CharacterDropdown.value];

            // Skipped on the first press, when no character has been spawned yet.
            if (string.IsNullOrEmpty(_previousCharacterName) == false)
            {
                _characterManager.DestroyCharacter(_previousCharacterName);
            }

            _previousCharacterName = characterName;

            // A new instance rather than CreateOrGetCharacter, so each press starts from a fresh
            // character.
            var character = _characterManager.CreateNewInstanceOfCharacter(characterName);

            if (PlayAllAnimationToggle.isOn)
            {
                // Selection resets to the first animation, and each finish callback below moves it
                // on by one entry.
                AnimationDropdown.value = 0;
                foreach (var anim in _animationNames)
                {
                    PlayAnimation(character, anim, () =>
                    {
                        // With three names, finishing the one at index 1 selects index 2;
                        // finishing index 2 leaves the selection alone, since 3 is not below 3.
                        if (_animationNames.IndexOf(anim) + 1 < _animationNames.Count)
                        {
                            AnimationDropdown.value = _animationNames.IndexOf(anim) + 1;
                        }
                    });
                }
            }
            else
            {
                string animationName = _animationNames[AnimationDropdown.value];
                PlayAnimation(character, animationName);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public void PlayAnimation(CharacterControl character, string animationName, Action finishCallback = null)
    {
        float yEulerAngle;
        // Empty or unparsable text falls back to 135 degrees, so "90" gives 90 and "abc" gives
        // 135.
        if (!float.TryParse(RotationInput.text, out yEulerAngle))
        {
            yEulerAngle = 135f;
        }

        var states = character.GetAnimations();
        // Matched against this character's own states, so a name missing from them yields null.
        var state = states.Find(_state => _state.EnterParameter == animationName);
        if (state != null)
        {
            // Only Y comes from the input; X and Z rotation are set to zero.
            character.transform.eulerAngles = new Vector3(0f, yEulerAngle, 0);
            character.PlayAction(state.EnterParameter, 1.0f, finishCallback);
        }
        else
        {
            // When no state matches, the callback runs immediately instead of after an animation.
            finishCallback();
        }
    }

    public void ExitCheat()
    {
        // Destroys the character currently selected in the dropdown by name, then removes the
        // panel itself.
        string characterName = _characterNames[CharacterDropdown.value];
        _characterManager.DestroyCharacter(characterName);
        GameObject.Destroy(this.gameObject);
    }
}
