// Stand-in for Vive Hand Tracking (ViveHandTracking.ModelRenderer): remembers the gaze target it is given.
using UnityEngine;

namespace ViveHandTracking
{
    public class ModelRenderer : MonoBehaviour
    {
        public GameObject gazeTarget;

        public void GazeTargetUpdate(GameObject target)
        {
            gazeTarget = target;
        }
    }
}
