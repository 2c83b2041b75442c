// Stand-in for the Facebook SDK's Facebook.Unity.IAppRequestResult: the answer to a game request dialog.

namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
    }
}
