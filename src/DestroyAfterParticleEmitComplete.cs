/*
 * Destroys its GameObject and then invokes OnComplete, either once a duration set by SetDuration
 * has elapsed or, with no positive duration, once the child ParticleSystem found in Awake is no
 * longer alive.
 */
using System;
using UnityEngine;

public class DestroyAfterParticleEmitComplete : MonoBehaviour
{
    public Action OnComplete;
    private ParticleSystem _ps;
    private float _duration;
    private float _playTime;

    protected void Awake()
    {
        _ps = GetComponentInChildren<ParticleSystem>();
    }

    protected void Update()
    {
        // A positive duration overrides the particle check; e.g. 2 keeps the object for about 2
        // seconds of summed frame time.
        if (_duration > 0)
        {
            if (_playTime < _duration)
            {
                _playTime += Time.deltaTime;
                return;
            }
        }
        else
        {
            if (_ps.IsAlive())
                return;
        }

        // Unity's Destroy takes effect later in the frame, so OnComplete still runs while the
        // object exists.
        Destroy(gameObject);

        if (OnComplete != null)
            OnComplete();
    }

    public void SetDuration(float duration)
    {
        _duration = duration;
    }
}
