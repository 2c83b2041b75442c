/*
 * Records and restores the lightmap assignment of each child renderer. Save stores each renderer's
 * baked and realtime lightmap index and scale-offset in GetComponentsInChildren order, and Load
 * writes them back by the same index. The entries only match the right renderers if the hierarchy
 * order has not changed since Save.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightMapSet : MonoBehaviour
{
	[System.Serializable]
	public struct LMParams
	{
		public int index;
		public Vector4 scaleOffset;
		public int realtimeIndex;
		public Vector4 realtimeScaleOffset;
	}

	[HideInInspector]
	public List<LMParams> lmParams;

	public void Save()
	{
		lmParams = new List<LMParams>();
		var renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			lmParams.Add(new LMParams()
			{
				index = renderers[i].lightmapIndex,
				scaleOffset = renderers[i].lightmapScaleOffset,
				realtimeIndex = renderers[i].realtimeLightmapIndex,
				realtimeScaleOffset = renderers[i].realtimeLightmapScaleOffset
			});
		}
	}

	public void Load()
	{
		var renderers = GetComponentsInChildren<Renderer>();
		// When the renderer count differs, nothing is applied, so parameters are never assigned to
		// the wrong renderer.
		if (renderers.Length != lmParams.Count) return;

		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].lightmapIndex = lmParams[i].index;
			renderers[i].lightmapScaleOffset = lmParams[i].scaleOffset;
			renderers[i].realtimeLightmapIndex = lmParams[i].realtimeIndex;
			renderers[i].realtimeLightmapScaleOffset = lmParams[i].realtimeScaleOffset;
		}
	}
}
