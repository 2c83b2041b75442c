/*
 * Builds a mask texture for a match-3 board of countX by countY cells and gives it to the Image
 * material as "_Mask". Each cell is a 4x4 pixel block inside a 2-pixel border. SetCell updates an
 * on/off bitmap and then rebuilds the whole shaded texture from it. FillCrystals can also spawn a
 * grid of random crystal images in which no crystal matches the neighbours already placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class M3FieldPainter : ExtMonoBeh
{
	public int countX = 9;
	public int countY = 9;
	private int _texSizeX;
	private int _texSizeY;
	private const int bordSize = 2;
	private const int cellSize = 4;
	private Image _img;
	private Texture2D _texSoft;
	private BitArray _texHard;
	private Color[] _cols;
	private BitArray _cells;
	public bool debugMode;
	public bool debugPaint;
	public List<Sprite> crystals;

	private void OnEnable()
	{
		// Init runs here only if the arrays have not been built yet.
		if (_cells == null)
		{
			Init();
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Init();
		Fill();
	}

	public void Init()
	{
		_cells = new BitArray(countX * countY);
		// With the default 9 cells this gives 9*4+2*2 = 40 pixels per side.
		_texSizeX = countX * cellSize + 2 * bordSize;
		_texSizeY = countY * cellSize + 2 * bordSize;
		_texSoft = new Texture2D(_texSizeX, _texSizeY, TextureFormat.RGB24, false);
		_texHard = new BitArray(_texSizeX * _texSizeY);
		_cols = new Color[_texSizeX * _texSizeY];
		for (int i = 0; i < _cols.Length; i++)
		{
			_cols[i] = Color.black;
		}
		_texSoft.SetPixels(_cols);
		_texSoft.wrapMode = TextureWrapMode.Clamp;
		_img = GetComponent<Image>();
		if (_img.material != null)
		{
			_img.material.SetTexture("_Mask", _texSoft);
			_img.material.SetInt("_CountX", countX);
			_img.material.SetInt("_CountY", countY);
		}
		// The rect uses 120 units per cell plus one extra cell of margin, which is 1200 for 9
		// cells.
		GetComponent<RectTransform>().sizeDelta = new Vector2(countX + 1, countY + 1) * 120f;

		debugMode = false;
	}

	public void Fill()
	{
		for (int y = 0; y < countY; y++)
		{
			for (int x = 0; x < countX; x++)
			{
				SetCell(x, y, true);
			}
		}
	}

	public void SetCell(int x, int y, bool value)
	{
		// Rows are flipped so board row 0 is the top, while texture row 0 is the bottom.
		y = countY - 1 - y;
		_cells[y * countX + x] = value;
		for (int i = 0; i < cellSize; i++)
		{
			for (int j = 0; j < cellSize; j++)
			{
				// Cell (x,y) covers the four by four pixels starting at (x*4+2, y*4+2), so cell 0
				// starts at pixel 2.
				int num = ((y * cellSize) + bordSize);
				int num2 = ((x * cellSize) + bordSize);
				_texHard[(num + i) * _texSizeX + num2 + j] = value;
			}
		}

		int num3 = 0;
		float num4 = 0f;
		int num5 = 0;
		int num6 = 0;
		for (int k = 0; k < _texSizeY; k++)
		{
			for (int l = 0; l < _texSizeX; l++)
			{
				// Filled pixels get red 1. An empty pixel gets 0.5 when two or more of its eight
				// neighbours are filled, 0.25 when one is filled, and 0 when none are.
				num4 = 1f;
				if (!_texHard[k * _texSizeX + l])
				{
					num3 = 0;
					for (int m = -1; m < 2; m++)
					{
						for (int n = -1; n < 2; n++)
						{
							num5 = l + n;
							num6 = k + m;
							if (num5 > 0 && num5 < _texSizeX && num6 > 0 && num6 < _texSizeY && _texHard[num6 * _texSizeX + num5])
							{
								num3++;
							}
						}
					}
					switch (num3)
					{
						case 0:
						{
							num4 = 0f;
							break;
						}
						case 1:
						{
							num4 = 0.25f;
							break;
						}
						default:
						{
							num4 = 0.5f;
							break;
						}
					}
				}
				_cols[k * _texSizeX + l] = new Color(num4, 0f, 0f, 1f);
			}
		}
		// The whole texture is rebuilt and uploaded on every SetCell call, so Fill does this once
		// per cell.
		_texSoft.SetPixels(_cols);
		_texSoft.Apply();
	}

	public void FillCrystals()
	{
		// At most four neighbours are excluded, so five sprites guarantee the retry loop below
		// always finds a free index.
		if (crystals.Count < 5)
		{
			return;
		}
		int[,] array = new int[countX, countY];
		for (int i = 0; i < countY; i++)
		{
			for (int j = 0; j < countX; j++)
			{
				array[j, i] = -1;
			}
		}

		var vector2IntArray = new[]
		{
			Vector2Int.up,
			Vector2Int.right,
			Vector2Int.down,
			Vector2Int.left
		};
		// The right neighbour and the one in the next row are still -1 here, so in practice only
		// the left neighbour and the one in the previous row constrain the choice.
		List<int> list = new List<int>();
		int item = 0;
		for (int k = 0; k < countY; k++)
		{
			for (int j = 0; j < countX; j++)
			{
				list.Clear();
				for (int n = 0; n < vector2IntArray.Length; n++)
				{
					int num = j + vector2IntArray[n].x;
					int num2 = k + vector2IntArray[n].y;
					if (num >= 0 && num < countX && num2 >= 0 && num2 < countY)
					{
						list.Add(array[num, num2]);
					}
				}
				do
				{
					item = Random.Range(0, crystals.Count);
				}
				while (list.Contains(item));
				array[j, k] = item;
			}
		}
		int num3 = 0;
		for (int k = 0; k < countY; k++)
		{
			for (int j = 0; j < countX; j++)
			{
				GameObject gameObject = new GameObject("item_" + num3);
				num3++;
				gameObject.transform.SetParent(transform);
				// Items are centred on this object at 120 units apart; with 9 columns, column 0
				// sits at -480.
				gameObject.transform.localPosition = new Vector3(-countX / 2f + j + 0.5f, -countY / 2f + k + 0.5f, 0f) * 120f;
				gameObject.transform.localScale = Vector3.one;
				gameObject.AddComponent<Image>().sprite = crystals[array[j, k]];
			}
		}
	}
}
