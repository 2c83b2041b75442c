// Stand-in for MeshBaker's DigitalOpus.MB.Core.AtlasPackingResult: only the type, which the first
// commit's MeshBaker interface file names in signatures.
namespace DigitalOpus.MB.Core
{
    public class AtlasPackingResult
    {
    }
}
