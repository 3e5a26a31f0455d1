using UnityEngine;

public partial class AvPart
{
    public partial class Geometry
    {
        // The part's skinned mesh renderer under the instance.
        public static Renderer FindRenderer(Transform inInstance)
        {
            return (Renderer)inInstance.GetComponentInChildren(typeof(SkinnedMeshRenderer));
        }
    }
}
