// Stand-in for UnityEngine's WWW (Unity engine, not available here): there is no network, so a request ends at once with no texture. A coroutine that yields it goes on without waiting.
using System.Collections;

namespace UnityEngine
{
    public class WWW : IEnumerator
    {
        public WWW(string url)
        {
        }

        public Texture2D texture { get { return null; } }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return false; }
        void IEnumerator.Reset() { }
    }
}
