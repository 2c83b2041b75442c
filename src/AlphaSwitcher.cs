/*
 * Debug overlay that is destroyed at once when LoaderContext reports a publish build and otherwise
 * survives scene loads. It draws one button that sets or clears the CLIP shader keyword on every
 * material of every renderer in the scene, and it deactivates itself once the current screen
 * manager's scene is m3_editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class AlphaSwitcher : MonoBehaviour
{
	//-------------------------------------------------------------------------
	private bool _clip = false;

	//-------------------------------------------------------------------------
	void Start()
	{
	}

	//-------------------------------------------------------------------------
	void Awake()
	{
		if(LoaderContext.IsPublishBuild)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	//-------------------------------------------------------------------------
	void OnGUI()
	{
		// Each press applies the current _clip value and then flips it, so the first press
		// disables CLIP and the second enables it.
		if(GUI.Button(new Rect(20,20,200,20), "switch alpha"))
		{
			Renderer[] rends = FindObjectsOfType<Renderer>();
			foreach(Renderer rend in rends)
			{
				Material[] materials = rend.materials;
				for(int m = 0; m < materials.Length; m++)
				{
					if(_clip)
					{
						materials[m].EnableKeyword("CLIP");
					}
					else
					{
						materials[m].DisableKeyword("CLIP");
					}
				}
			}
			_clip = !_clip;
		}
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		if(ScreenManager.CurManager != null)
		{
			if(ScreenManager.CurManager.gameObject.scene.name == "m3_editor")
			{
				gameObject.SetActive(false);
			}
		}
	}
}
