/*
 * Recolors a Text for hard levels, in the same way as the outline and image variants. OnValidate
 * records the Text's current color as normalLevelColor each time it runs in the editor. In Awake
 * the scene name decides the level source: currentLevelNo in Match3Scene, or
 * MockScoreManager.GetLevel elsewhere. IsHardLevel with the Master type then picks the color.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelDifficultyTextColorChanger : MonoBehaviour
{
    public Text text;
    public Color normalLevelColor;
    public Color hardLevelColor;

    private void OnValidate()
    {
        if (GetComponent<Text>() != null)
        { 
            text = GetComponent<Text>();
            normalLevelColor = text.color;
        }
    }

    void Awake()
    {
        if (SceneManager.GetActiveScene().name == "Match3Scene")
        {
            if (SingletonComponent<Match3.LevelManager>.Instance.IsHardLevel(
                SingletonComponent<Match3.LevelManager>.Instance.currentLevelNo, Match3.LevelType.Master)
            )
            {
                text.color = hardLevelColor;
            }
            else
            {
                text.color = normalLevelColor;
            }
        }
        else
        {
            if (SingletonComponent<Match3.LevelManager>.Instance.IsHardLevel(
                SingletonComponent<MockScoreManager>.Instance.GetLevel(), Match3.LevelType.Master)
            )
            {
                text.color = hardLevelColor;
            }
            else
            {
                text.color = normalLevelColor;
            }
        }
    }
}
