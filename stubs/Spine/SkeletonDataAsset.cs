// Stands in for the Spine runtime's Unity asset (Spine.Unity.SkeletonDataAsset): a blank asset that
// Resources.Load can give; no skeleton data is read.
namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
    }
}
