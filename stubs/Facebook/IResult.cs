// Stand-in for the Facebook SDK's Facebook.Unity.IResult: what every SDK call answers with.
namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null on success, else the error message.</summary>
        string Error { get; }

        /// <summary>The reply as JSON text.</summary>
        string RawResult { get; }
    }
}
