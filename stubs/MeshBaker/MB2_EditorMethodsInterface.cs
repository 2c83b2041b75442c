// Stand-in for MeshBaker's DigitalOpus.MB.Core.MB2_EditorMethodsInterface: only the type, which the
// game's MeshBaker interface file names in signatures.
namespace DigitalOpus.MB.Core
{
    public interface MB2_EditorMethodsInterface
    {
    }
}
