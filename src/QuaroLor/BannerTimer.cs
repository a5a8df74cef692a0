/*
 * Keeps the minimum gap between two shows of one kind of ad. It is time to show once Timeout has
 * passed since the last Reset; before the first Reset it is always time.
 */
using System;

namespace QuaroLor
{
    public class BannerTimer
    {
        private DateTime _lastShow = DateTime.MinValue;

        public TimeSpan Timeout { get; set; }

        public bool TimeToShow()
        {
            return UnbiasedTime.Instance.Now() - _lastShow >= Timeout;
        }

        public void Reset()
        {
            _lastShow = UnbiasedTime.Instance.Now();
        }
    }
}
