// Stand-in for MeshBaker's DigitalOpus.MB.Core.MB3_TextureCombinerPipeline: only the type and its
// pipeline data type, which the game's MeshBaker interface file names in signatures.
namespace DigitalOpus.MB.Core
{
    public class MB3_TextureCombinerPipeline
    {
        public class TexturePipelineData
        {
        }
    }
}
