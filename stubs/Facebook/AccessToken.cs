// Stand-in for the Facebook SDK's Facebook.Unity.AccessToken: the signed-in session, which never exists here.
namespace Facebook.Unity
{
    public class AccessToken
    {
        private AccessToken()
        {
        }

        /// <summary>Always null: nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string UserId { get; private set; }
    }
}
