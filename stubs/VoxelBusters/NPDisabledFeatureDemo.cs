// Stand-in for the Cross Platform Native Plugins demo base class (VoxelBusters): a MonoBehaviour.
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}
