// Stand-in (no SDK counterpart) for the Facebook SDK's failed results: login, Graph and game-request answers with Error set.
using System.Text.Json;

namespace Facebook.Unity
{
    internal sealed class ErrorResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public ErrorResult(string error)
        {
            Error = error;
            RawResult = "{\"error\":{\"message\":" + JsonSerializer.Serialize(error) + "}}";
        }

        public string Error { get; private set; }

        public string RawResult { get; private set; }

        public AccessToken AccessToken
        {
            get { return null; }
        }
    }
}
