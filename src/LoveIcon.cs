/*
 * Loads a heart icon prefab from Resources under a parent and keeps it pulsing for as long as the
 * object lives: each loop scales to 0.8, then to 0.1, half a second each.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LoveIcon : MonoBehaviour
{
    private const string _ResourcePath = "Dialog/Love";
    void Start()
    {
        StartCoroutine(pump());
    }

    private IEnumerator pump()
    {
        while (true)
        {
            bool startPump = false;
            transform.DOScale(0.8f, 0.5f).OnComplete(delegate
            {
                transform.DOScale(0.1f, 0.5f).OnComplete(delegate
                {
                    startPump = true;
                });
            });
            // Waits for both tweens, so new ones start only after the previous pulse ends.
            yield return new WaitUntil(() => startPump == true);
        }
    }

    public static GameObject Create(Transform parent)
    {
        return Instantiate(Resources.Load<LoveIcon>(_ResourcePath), parent).gameObject;
    }
}
