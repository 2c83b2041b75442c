// Stand-in for the Facebook SDK's Facebook.Unity.ILoginResult: the answer to a login attempt.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        /// <summary>Null when the login did not succeed.</summary>
        AccessToken AccessToken { get; }
    }
}
