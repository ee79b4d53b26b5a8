/*
 * Swaps an Image's sprite to mark hard levels. In the editor, OnValidate grabs the Image and
 * records its current sprite as the normal sprite. In Awake the level number comes from
 * LevelManager.currentLevelNo inside Match3Scene and from MockScoreManager.GetLevel elsewhere.
 * IsHardLevel for the Master type then picks the hard or the normal sprite.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LevelDifficultyImageChanger : MonoBehaviour
{
    public Image image;
    public Sprite normalLevelSprite;
    public Sprite hardLevelSprite;

    private void OnValidate()
    {
        if (GetComponent<Image>() != null)
        { 
            image = GetComponent<Image>();
            normalLevelSprite = image.sprite;
        }
    }

    void Awake()
    {
        // Both singletons are read directly, so they must exist before this component wakes.
        if (SceneManager.GetActiveScene().name == "Match3Scene")
        {
            if (SingletonComponent<Match3.LevelManager>.Instance.IsHardLevel(
                SingletonComponent<Match3.LevelManager>.Instance.currentLevelNo, Match3.LevelType.Master)
            )
            {
                image.sprite = hardLevelSprite;
            }
            else
            {
                image.sprite = normalLevelSprite;
            }
        }
        else
        {
            if (SingletonComponent<Match3.LevelManager>.Instance.IsHardLevel(
                SingletonComponent<MockScoreManager>.Instance.GetLevel(), Match3.LevelType.Master)
            )
            {
                image.sprite = hardLevelSprite;
            }
            else
            {
                image.sprite = normalLevelSprite;
            }
        }
    }
}
