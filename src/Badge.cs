/*
 * Shows or hides its GameObject according to the named badge's state in BadgeManager. The state is
 * read once in Start and then followed through OnBadgeStateChanged while subscribed. The
 * subscription ends when the object is destroyed.
 */
using UnityEngine;
using FluxCore;

public class Badge : MonoBehaviour, IBadgeSubscriber
{
    [SerializeField]
    private string BadgeName;

    private void Start()
    {
        gameObject.SetActive(SingletonComponent<BadgeManager>.Instance.HasBadge(BadgeName));
        Subscribe();
    }

    public void OnBadgeStateChanged(bool state)
    {
        gameObject.SetActive(state);
    }

    public string GetBadgeName()
    {
        return BadgeName;
    }

    private void OnDestroy()
    {
        CancelSubscription();
    }

    public void Subscribe()
    {
        SingletonComponent<BadgeManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        SingletonComponent<BadgeManager>.Instance.RemoveDelegate(this);
    }
}
