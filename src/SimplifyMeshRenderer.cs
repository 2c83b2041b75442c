/*
 * Turns off light and reflection probes, shadow casting and receiving, motion vectors and dynamic
 * occlusion on every active MeshRenderer in this object and its children, then logs how many were
 * changed.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SimplifyMeshRenderer : MonoBehaviour
{
	public void SimplifyMesh()
	{
		int num = 0;
		MeshRenderer[] componentsInChildren = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			meshRenderer.lightProbeUsage = LightProbeUsage.Off;
			meshRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
			meshRenderer.receiveShadows = false;
			meshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
			meshRenderer.allowOcclusionWhenDynamic = false;
			num++;
		}
		Debug.Log("Simplify is OK: " + num + " objects");
	}
}
