// Stand-in for the Facebook SDK's Facebook.Unity.FB: a sign-in service where nobody is ever logged in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        private const string NotLoggedIn = "Facebook sign-in is not available: nobody is logged in";

        public static bool IsInitialized { get; private set; }

        /// <summary>Always false: there is no access token.</summary>
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>Initialises at once and calls onInitComplete before returning.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>Answers at once with an error result that has no access token.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new ErrorResult(NotLoggedIn));
            }
        }

        public static void LogOut()
        {
        }

        /// <summary>Answers every Graph request at once with an error result.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new ErrorResult("Graph request " + method + " " + query + " refused: no access token"));
            }
        }

        /// <summary>Sends no request: answers at once with an error result.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            if (callback != null)
            {
                callback(new ErrorResult("Game request refused: " + NotLoggedIn));
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }
    }
}
