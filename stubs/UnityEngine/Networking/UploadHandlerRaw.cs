// Stand-in for Unity's UnityEngine.Networking.UploadHandlerRaw: a request body given as bytes.
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            Payload = data == null ? null : (byte[])data.Clone();
        }
    }
}
