/*
 * Sets an Outline's effect color for hard versus normal levels. OnValidate, run in the editor,
 * stores the outline's current color as normalLevelColor, so a direct edit of that field is
 * replaced by the outline's own color. Awake takes the level from LevelManager.currentLevelNo in
 * Match3Scene, or from MockScoreManager.GetLevel otherwise. It applies hardLevelColor when
 * IsHardLevel reports a hard Master level.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Outline))]
public class LevelDifficultyOutlineColorChanger : MonoBehaviour
{
    public Outline outline;
    public Color normalLevelColor;
    public Color hardLevelColor;

    private void OnValidate()
    {
        if (GetComponent<Outline>() != null)
        { 
            outline = GetComponent<Outline>();
            normalLevelColor = outline.effectColor;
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
                outline.effectColor = hardLevelColor;
            }
            else
            {
                outline.effectColor = normalLevelColor;
            }
        }
        else
        {
            if (SingletonComponent<Match3.LevelManager>.Instance.IsHardLevel(
                SingletonComponent<MockScoreManager>.Instance.GetLevel(), Match3.LevelType.Master)
            )
            {
                outline.effectColor = hardLevelColor;
            }
            else
            {
                outline.effectColor = normalLevelColor;
            }
        }
    }
}
