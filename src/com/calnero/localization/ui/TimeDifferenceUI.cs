using System;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization.ui
{
    /// <summary>
    /// Shows a remaining time as a clock on the Text of its object. SetCountdown counts it down in
    /// real time, refreshing every updateInterval seconds; when it reaches zero the complete
    /// callback runs once. SetTimeSpan shows a fixed time and stops a running countdown.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TimeDifferenceUI : MonoBehaviour
    {
        private Action _onComplete;
        private bool _isCounting;
        private float _endTime;
        private float _updateInterval;
        private float _nextRefreshTime;

        public void SetCompleteCallback(Action onComplete)
        {
            _onComplete = onComplete;
        }

        public void SetTimeSpan(TimeSpan span)
        {
            _isCounting = false;
            Show(span);
        }

        /// <summary>
        /// The end is only checked on the next frames, so a callback set right after this call
        /// still runs for a countdown that starts at zero.
        /// </summary>
        public void SetCountdown(int seconds, float updateInterval = 1f)
        {
            _isCounting = true;
            _endTime = Time.realtimeSinceStartup + seconds;
            _updateInterval = updateInterval;
            _nextRefreshTime = Time.realtimeSinceStartup + updateInterval;
            Show(TimeSpan.FromSeconds(seconds));
        }

        private void Update()
        {
            if (!_isCounting || Time.realtimeSinceStartup < _nextRefreshTime && Time.realtimeSinceStartup < _endTime)
            {
                return;
            }

            var remaining = _endTime - Time.realtimeSinceStartup;
            _nextRefreshTime = Time.realtimeSinceStartup + _updateInterval;
            Show(TimeSpan.FromSeconds(remaining));

            if (remaining <= 0f)
            {
                _isCounting = false;
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }

        private void Show(TimeSpan span)
        {
            GetComponent<Text>().text = TimeUtils.ToClockText(span);
        }
    }
}
