// Stand-in for MeshBaker's DigitalOpus.MB.Core.MB3_TextureCombiner: only the type and its coroutine
// result type, which the game's MeshBaker interface file names in signatures.
namespace DigitalOpus.MB.Core
{
    public class MB3_TextureCombiner
    {
        public class CombineTexturesIntoAtlasesCoroutineResult
        {
        }
    }
}
