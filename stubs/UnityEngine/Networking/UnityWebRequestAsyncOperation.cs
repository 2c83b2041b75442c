// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: done when its
// request's HTTP exchange has finished. A coroutine that yields it polls isDone each frame; the
// completed event fires on the main thread when isDone is first seen true.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private bool _reported;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone
        {
            get
            {
                bool done = webRequest.isDone;
                if (done && !_reported)
                {
                    _reported = true;
                    Complete();
                }
                return done;
            }
        }
    }
}
