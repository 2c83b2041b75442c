// Stand-in for the Facebook SDK's Facebook.Unity.IAppRequestResult: the answer to a game request dialog.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
        /// <summary>Null when no request was sent.</summary>
        string RequestID { get; }

        IEnumerable<string> To { get; }
    }
}
