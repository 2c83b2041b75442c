// Stand-in for the Facebook SDK's Facebook.Unity.IGraphResult: the answer to a Graph API request.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
