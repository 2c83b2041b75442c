// Stand-in (no SDK counterpart) for the Facebook SDK's failed results: login, Graph and game-request answers with Error set.
using System.Collections.Generic;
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

        public bool Cancelled
        {
            get { return false; }
        }

        public AccessToken AccessToken
        {
            get { return null; }
        }

        public string RequestID
        {
            get { return null; }
        }

        public IEnumerable<string> To
        {
            get { return new string[0]; }
        }
    }
}
