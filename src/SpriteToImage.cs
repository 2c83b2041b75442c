/*
 * Half a second after start, swaps every child SpriteRenderer for a CanvasRenderer. The new
 * renderer draws the sprite's own mesh, texture and tint with a new UI/Default material. Each
 * object's sibling index is set from its sorting order, so canvas draw order follows that order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteToImage : MonoBehaviour
{

	void Start ()
	{
		StartCoroutine(Convert());
	}

	IEnumerator Convert()
	{
		yield return new WaitForSeconds(.5f);

		SpriteRenderer[] srenderers = GetComponentsInChildren<SpriteRenderer>();

		for(int i = 0; i < srenderers.Length; i++)
		{

		   var sprite = srenderers[i].sprite;

		   Vector3[] spriteVertices = new Vector3[sprite.vertices.Length];
		   int[] spriteTriangles = new int[sprite.triangles.Length];

		   // Sprite vertices are 2D, so copying them into Vector3 sets Z to 0.
		   for(int x = 0; x < sprite.vertices.Length; x++)
			   spriteVertices[x] = sprite.vertices[x];

		   for(int t = 0; t < sprite.triangles.Length; t++)
			   spriteTriangles[t] = sprite.triangles[t];

		    var mesh = new Mesh
		    {
		        vertices = spriteVertices,
		        triangles = spriteTriangles,
		        uv = sprite.uv
		    };

			var texture = sprite.texture;
			var color = srenderers[i].color;
			int order = srenderers[i].sortingOrder;
			
		    var go = srenderers[i].gameObject;
		    Destroy(srenderers[i]);
		    
		    var crenderer = go.AddComponent<CanvasRenderer>();
		    crenderer.SetMesh(mesh);
		    crenderer.materialCount = 1;
		    crenderer.SetMaterial(new Material(Shader.Find("UI/Default")), 0);
		    crenderer.SetTexture(texture);
		    crenderer.SetColor(color);

			// Sorting order 1 becomes sibling index 0.
			go.transform.SetSiblingIndex(order-1);
		}
	}
}
