using System;
using UnityEngine;
using MyBear.Extension;
using MyBear.Ads;

namespace MyBear.Ads
{
    public class MockVideoShow : IVideo
    {
        public event Action<IAds> Succed;

        public event Action<IAds> Failed;

        public void ShowVideo()
        {
            Debug.Log("[Try show video]");
            TestInvoke();
        }

        /// <summary>
        /// Test invoke, as an analog for close ad action
        /// </summary>
        public virtual void TestInvoke()
        {
            Succed.SafeInvoke(this);
        }
    }
}
