// Stand-in for the legacy UnityEngine.WWW (Unity engine): a GET through UnityWebRequest that a coroutine yields on.
using UnityEngine.Networking;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        private readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public bool isDone { get { return _request.isDone; } }

        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { return isDone ? _request.error : null; } }

        public string text { get { return isDone ? _request.downloadHandler.text : ""; } }

        public byte[] bytes { get { return isDone ? _request.downloadHandler.data : new byte[0]; } }
    }
}
