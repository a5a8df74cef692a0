/*
 * Logs a banner request and then reports success at once through Succed, without raising Failed.
 * TestInvoke is virtual, so subclasses can change the outcome.
 */
using System;
using UnityEngine;
using MyBear.Ads;
using MyBear.Extension;

namespace MyBear.Advertisement
{
    public class MockBannerShow :IBaner
    {
        public event Action<IAds> Succed;

        public event Action<IAds> Failed;

        public void ShowBanner()
        {
            Debug.Log("[Try show banner]");
            TestInvoke();
        }

        public virtual void TestInvoke()
        {
            Succed.SafeInvoke(this);
        }
    }
}
