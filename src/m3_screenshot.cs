/*
 * Saves a PNG crop of the on-screen M3FieldView to an m3screens folder on the desktop.
 * GetScreenshot finds the field and starts RecordFrame. RecordFrame waits for the frame to finish
 * rendering, captures the screen, converts the field's corners to screen pixels and copies that
 * rectangle into a new texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.IO;

public class m3_screenshot : MonoBehaviour
{
	//-------------------------------------------------------------------------
	M3FieldView _field;

	//-------------------------------------------------------------------------
	void Awake()
	{
		gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------
	public void GetScreenshot()
	{
		M3FieldView f = FindObjectOfType<M3FieldView>();
		if(f)
		{
			_field = f;
			StartCoroutine(RecordFrame());
		}
	}

	//-------------------------------------------------------------------------
	IEnumerator RecordFrame()
	{
		yield return new WaitForEndOfFrame();

		string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
		folder += "/m3screens/";

		if(!Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}

		string filename = "level_" + GameData.LevelId + "_" + Helper.TimeStamp + ".png";
		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture = ScreenCapture.CaptureScreenshotAsTexture();

		RectTransform rt = _field.GetComponent<RectTransform>();
		Vector3[] corners = new Vector3[4];
		rt.GetWorldCorners(corners);

		Vector2 pntMin = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[0]);
		Vector2 pntMax = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[2]);

		// The size is twice the distance from the corrected centre to the lower-left corner. With
		// corners (100,50) and (500,450) and anchoredPosition (20,0), the centre becomes
		// (280,250), which gives 360 by 400 pixels read from (100,50).
		Vector2 pntPos = (pntMin + pntMax) / 2.0f - rt.anchoredPosition;
		int complete_w = (int) ((pntPos.x - pntMin.x) * 2);
		int complete_h = (int) ((pntPos.y - pntMin.y) * 2);

		Vector2Int pnt = new Vector2Int((int)pntMin.x, (int)(pntMax.y - complete_h));

		Texture2D image = new Texture2D(complete_w, complete_h, TextureFormat.RGB24, false);

		Color[] pixels = texture.GetPixels(pnt.x, pnt.y, complete_w, complete_h);
		image.SetPixels(pixels);
		image.Apply();

		byte[] bytes = image.EncodeToPNG();
		// Both textures are destroyed after encoding, because Unity textures are not freed by the
		// garbage collector.
		Destroy(texture);
		Destroy(image);
		File.WriteAllBytes(folder + filename, bytes);
		Debug.Log("Save Screenshot to " + folder + filename);
	}
}
