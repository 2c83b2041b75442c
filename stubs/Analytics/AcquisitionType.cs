// Stand-in for Unity Analytics' UnityEngine.Analytics.AcquisitionType: soft or premium (bought) currency.
namespace UnityEngine.Analytics
{
    public enum AcquisitionType
    {
        Soft,
        Premium
    }
}
