/*
 * Builds edge and corner art around a board place from its eight neighbours. OnAwake creates
 * hidden child images: one for the Water schema and a 3x3 grid for Space. A Setup overload then
 * sizes and positions them and marks a neighbour as matching when it is an existing place whose
 * cell type, or chip type, equals the given one. Water picks a single sprite from the four side
 * neighbours, while Space fills each of the nine tiles from sides and diagonals. SetupEditor lays
 * out the same tiles as if no neighbour matched.
 */
using UnityEngine;
using UnityEngine.UI;

internal class TilesMap : ExtMonoBeh
{
	[SerializeField]
	private TilesMapSchema _schema;

	[SerializeField]
	private Sprite[] _sprites;

	/// <summary>
	/// Stays null for any other schema; in that case Hide and Show do nothing, and the Setup
	/// methods must not be called.
	/// </summary>
	private Image[] _tiles;

	protected override void OnAwake()
	{
		base.OnAwake();
		switch (_schema)
		{
		case TilesMapSchema.Water:
			_tiles = new Image[1];
			break;
		case TilesMapSchema.Space:
			_tiles = new Image[9];
			break;
		}
		if (_tiles != null)
		{
			for (int i = 0; i < _tiles.Length; i++)
			{
				_tiles[i] = new GameObject(i.ToString()).AddComponent<Image>();
				_tiles[i].transform.SetParent(Self, worldPositionStays: false);
				// Each new tile goes first among the siblings, so it draws beneath this object's
				// existing children.
				_tiles[i].transform.SetAsFirstSibling();
			}
			// Tiles start disabled until Show is called.
			Hide();
		}
	}

	public void Hide()
	{
		if (_tiles != null)
		{
			for (int i = 0; i < _tiles.Length; i++)
			{
				_tiles[i].enabled = false;
			}
		}
	}

	public void Show()
	{
		if (_tiles != null)
		{
			for (int i = 0; i < _tiles.Length; i++)
			{
				_tiles[i].enabled = true;
			}
		}
	}

	public void Setup(M3PlaceView place, M3CellType type, Vector2 size, Transform root, Vector3 pos)
	{
		for (int i = 0; i < _tiles.Length; i++)
		{
			switch (_schema)
			{
			case TilesMapSchema.Water:
				_tiles[i].rectTransform.sizeDelta = size;
				_tiles[i].transform.position = pos;
				// For Water, the single tile is moved to pos and then reparented to root keeping
				// that world position, so it leaves this object.
				_tiles[i].transform.SetParent(root, worldPositionStays: true);
				break;
			case TilesMapSchema.Space:
			{
				int num = i % 3;
				int num2 = i / 3;
				_tiles[i].rectTransform.sizeDelta = size / 3f;
				// Space tiles form a 3x3 grid indexed row by row from the top left, with column i
				// % 3 and row i / 3. With size.x = 90, tile 0 sits at (-30, 30), tile 4 at (0, 0)
				// and tile 8 at (30, -30); both axes use size.x.
				_tiles[i].rectTransform.anchoredPosition = new Vector2((0f - size.x) / 3f + (float)num * size.x / 3f, size.x / 3f - (float)num2 * size.x / 3f);
				break;
			}
			}
		}
		M3PlaceView m3PlaceView = place.Neighbours[M3Field.DirN];
		M3PlaceView m3PlaceView2 = place.Neighbours[M3Field.DirNE];
		M3PlaceView m3PlaceView3 = place.Neighbours[M3Field.DirE];
		M3PlaceView m3PlaceView4 = place.Neighbours[M3Field.DirSE];
		M3PlaceView m3PlaceView5 = place.Neighbours[M3Field.DirS];
		M3PlaceView m3PlaceView6 = place.Neighbours[M3Field.DirSW];
		M3PlaceView m3PlaceView7 = place.Neighbours[M3Field.DirW];
		M3PlaceView m3PlaceView8 = place.Neighbours[M3Field.DirNW];
		// A neighbour matches only if it has a cell, an index other than -1 and the same cell
		// type.
		bool n = m3PlaceView.Cell != null && m3PlaceView.Idx != -1 && m3PlaceView.Cell.Type == type;
		bool ne = m3PlaceView2.Cell != null && m3PlaceView2.Idx != -1 && m3PlaceView2.Cell.Type == type;
		bool e = m3PlaceView3.Cell != null && m3PlaceView3.Idx != -1 && m3PlaceView3.Cell.Type == type;
		bool se = m3PlaceView4.Cell != null && m3PlaceView4.Idx != -1 && m3PlaceView4.Cell.Type == type;
		bool s = m3PlaceView5.Cell != null && m3PlaceView5.Idx != -1 && m3PlaceView5.Cell.Type == type;
		bool sw = m3PlaceView6.Cell != null && m3PlaceView6.Idx != -1 && m3PlaceView6.Cell.Type == type;
		bool w = m3PlaceView7.Cell != null && m3PlaceView7.Idx != -1 && m3PlaceView7.Cell.Type == type;
		bool nw = m3PlaceView8.Cell != null && m3PlaceView8.Idx != -1 && m3PlaceView8.Cell.Type == type;
		switch (_schema)
		{
		case TilesMapSchema.Water:
			_tiles[0].sprite = SetupWaterSchema(n, e, s, w);
			break;
		case TilesMapSchema.Space:
			SetupSpaceSchema(n, e, s, w, nw, ne, sw, se);
			break;
		}
	}

	public void Setup(M3PlaceView place, M3ChipType type, Vector2 size, Transform root, Vector3 pos)
	{
		for (int i = 0; i < _tiles.Length; i++)
		{
			switch (_schema)
			{
			case TilesMapSchema.Water:
				_tiles[i].rectTransform.sizeDelta = size;
				_tiles[i].transform.position = pos;
				_tiles[i].transform.SetParent(root, worldPositionStays: true);
				break;
			case TilesMapSchema.Space:
			{
				int num = i % 3;
				int num2 = i / 3;
				_tiles[i].rectTransform.sizeDelta = size / 3f;
				_tiles[i].rectTransform.anchoredPosition = new Vector2((0f - size.x) / 3f + (float)num * size.x / 3f, size.x / 3f - (float)num2 * size.x / 3f);
				break;
			}
			}
		}
		M3PlaceView m3PlaceView = place.Neighbours[M3Field.DirN];
		M3PlaceView m3PlaceView2 = place.Neighbours[M3Field.DirNE];
		M3PlaceView m3PlaceView3 = place.Neighbours[M3Field.DirE];
		M3PlaceView m3PlaceView4 = place.Neighbours[M3Field.DirSE];
		M3PlaceView m3PlaceView5 = place.Neighbours[M3Field.DirS];
		M3PlaceView m3PlaceView6 = place.Neighbours[M3Field.DirSW];
		M3PlaceView m3PlaceView7 = place.Neighbours[M3Field.DirW];
		M3PlaceView m3PlaceView8 = place.Neighbours[M3Field.DirNW];
		// Here the match is on the neighbour's chip type, and a place without a chip never
		// matches.
		bool n = m3PlaceView.Cell != null && m3PlaceView.Idx != -1 && m3PlaceView.Chip != null && m3PlaceView.Chip.Type == type;
		bool ne = m3PlaceView2.Cell != null && m3PlaceView2.Idx != -1 && m3PlaceView2.Chip != null && m3PlaceView2.Chip.Type == type;
		bool e = m3PlaceView3.Cell != null && m3PlaceView3.Idx != -1 && m3PlaceView3.Chip != null && m3PlaceView3.Chip.Type == type;
		bool se = m3PlaceView4.Cell != null && m3PlaceView4.Idx != -1 && m3PlaceView4.Chip != null && m3PlaceView4.Chip.Type == type;
		bool s = m3PlaceView5.Cell != null && m3PlaceView5.Idx != -1 && m3PlaceView5.Chip != null && m3PlaceView5.Chip.Type == type;
		bool sw = m3PlaceView6.Cell != null && m3PlaceView6.Idx != -1 && m3PlaceView6.Chip != null && m3PlaceView6.Chip.Type == type;
		bool w = m3PlaceView7.Cell != null && m3PlaceView7.Idx != -1 && m3PlaceView7.Chip != null && m3PlaceView7.Chip.Type == type;
		bool nw = m3PlaceView8.Cell != null && m3PlaceView8.Idx != -1 && m3PlaceView8.Chip != null && m3PlaceView8.Chip.Type == type;
		switch (_schema)
		{
		case TilesMapSchema.Water:
			_tiles[0].sprite = SetupWaterSchema(n, e, s, w);
			break;
		case TilesMapSchema.Space:
			SetupSpaceSchema(n, e, s, w, nw, ne, sw, se);
			break;
		}
	}

	public void SetupEditor(Vector2 size)
	{
		for (int i = 0; i < _tiles.Length; i++)
		{
			switch (_schema)
			{
			case TilesMapSchema.Water:
				_tiles[i].rectTransform.sizeDelta = size;
				break;
			case TilesMapSchema.Space:
			{
				int num = i % 3;
				int num2 = i / 3;
				_tiles[i].rectTransform.sizeDelta = size / 3f;
				_tiles[i].rectTransform.anchoredPosition = new Vector2((0f - size.x) / 3f + (float)num * size.x / 3f, size.x / 3f - (float)num2 * size.x / 3f);
				break;
			}
			}
		}
		switch (_schema)
		{
		case TilesMapSchema.Water:
			// With no matching neighbour, the Water sprite comes out null.
			_tiles[0].sprite = SetupWaterSchema(n: false, e: false, s: false, w: false);
			break;
		case TilesMapSchema.Space:
			SetupSpaceSchema(n: false, e: false, s: false, w: false, nw: false, ne: false, sw: false, se: false);
			break;
		}
	}

	private Sprite SetupWaterSchema(bool n, bool e, bool s, bool w)
	{
		// Checks run in order, so straight pairs win over corners: with w, e and s all set, the
		// w-and-e sprite is returned. _sprites needs at least ten entries here.
		if (w && e)
		{
			return _sprites[0];
		}
		if (n && s)
		{
			return _sprites[2];
		}
		if (w && s)
		{
			return _sprites[1];
		}
		if (w && n)
		{
			return _sprites[3];
		}
		if (e && n)
		{
			return _sprites[4];
		}
		if (e && s)
		{
			return _sprites[5];
		}
		if (w)
		{
			return _sprites[7];
		}
		if (e)
		{
			return _sprites[6];
		}
		if (s)
		{
			return _sprites[8];
		}
		if (n)
		{
			return _sprites[9];
		}
		return null;
	}

	private void SetupSpaceSchema(bool n, bool e, bool s, bool w, bool nw, bool ne, bool sw, bool se)
	{
		// The centre tile always uses sprite 17 at native size; since indices go up to 17, this
		// schema needs at least 18 sprites.
		_tiles[4].sprite = _sprites[17];
		_tiles[4].SetNativeSize();
		_tiles[4].transform.localScale = Vector3.one;
		// Each corner falls back in order: both sides unmatched, top side unmatched, left side
		// unmatched, diagonal unmatched, else sprite 17. For the top-left, with n and w matching
		// but nw not, it gets sprite 6.
		_tiles[0].sprite = ((!n && !w) ? _sprites[3] : ((!n) ? _sprites[11] : ((!w) ? _sprites[9] : ((!nw) ? _sprites[6] : _sprites[17]))));
		// Edge tiles depend only on their own side: sprite 17 when it matches, otherwise an edge
		// sprite.
		_tiles[1].sprite = ((!n) ? _sprites[11] : _sprites[17]);
		_tiles[2].sprite = ((!n && !e) ? _sprites[5] : ((!n) ? _sprites[11] : ((!e) ? _sprites[13] : ((!ne) ? _sprites[0] : _sprites[17]))));
		_tiles[3].sprite = ((!w) ? _sprites[9] : _sprites[17]);
		_tiles[5].sprite = ((!e) ? _sprites[13] : _sprites[17]);
		_tiles[6].sprite = ((!s && !w) ? _sprites[1] : ((!s) ? _sprites[15] : ((!w) ? _sprites[9] : ((!sw) ? _sprites[4] : _sprites[17]))));
		_tiles[7].sprite = ((!s) ? _sprites[15] : _sprites[17]);
		_tiles[8].sprite = ((!s && !e) ? _sprites[7] : ((!s) ? _sprites[15] : ((!e) ? _sprites[13] : ((!se) ? _sprites[2] : _sprites[17]))));
	}
}
