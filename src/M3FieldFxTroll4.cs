/*
 * Places up to nine line effects across one row of the field: one on the target cell and pairs at
 * distances one to four to its left and right. Setup first hides all side lines, then shows each
 * only if its cell lies in the same row, so lines never wrap onto a neighbouring row.
 */
using UnityEngine;

internal class M3FieldFxTroll4 : M3FieldFxBase
{
	[SerializeField]
	private M3FieldFxBase _line8_1;
	[SerializeField]
	private M3FieldFxBase _line8_2;
	[SerializeField]
	private M3FieldFxBase _line8_3;
	[SerializeField]
	private M3FieldFxBase _line6_1;
	[SerializeField]
	private M3FieldFxBase _line6_2;
	[SerializeField]
	private M3FieldFxBase _line4_1;
	[SerializeField]
	private M3FieldFxBase _line4_2;
	[SerializeField]
	private M3FieldFxBase _line2_1;
	[SerializeField]
	private M3FieldFxBase _line2_2;

	public void Setup(M3FieldView field, int cell)
	{
		_line8_1.Visible = true;
		_line8_1.Self.position = field.Place(cell).Cell.Self.position;

		_line8_2.Visible = false;
		_line8_3.Visible = false;
		_line6_1.Visible = false;
		_line6_2.Visible = false;
		_line4_1.Visible = false;
		_line4_2.Visible = false;
		_line2_1.Visible = false;
		_line2_2.Visible = false;

		// x is the column; the nested checks stop at the row edge, so a farther line needs every
		// nearer one. Example: x = 2 shows _line8_2 at cell-1 and _line6_1 at cell-2, while
		// _line4_1 and _line2_1 stay hidden.
		var x = cell % M3Field.Width;

		if (x > 0)
		{
			_line8_2.Visible = true;
			_line8_2.Self.position = field.Place(cell - 1).Cell.Self.position;

			if (x > 1)
			{
				_line6_1.Visible = true;
				_line6_1.Self.position = field.Place(cell - 2).Cell.Self.position;

				if (x > 2)
				{
					_line4_1.Visible = true;
					_line4_1.Self.position = field.Place(cell - 3).Cell.Self.position;

					if (x > 3)
					{
						_line2_1.Visible = true;
						_line2_1.Self.position = field.Place(cell - 4).Cell.Self.position;
					}
				}
			}
		}

		if (x < M3Field.Width - 1)
		{
			_line8_3.Visible = true;
			_line8_3.Self.position = field.Place(cell + 1).Cell.Self.position;

			if (x < M3Field.Width - 2)
			{
				_line6_2.Visible = true;
				_line6_2.Self.position = field.Place(cell + 2).Cell.Self.position;

				if (x < M3Field.Width - 3)
				{
					_line4_2.Visible = true;
					_line4_2.Self.position = field.Place(cell + 3).Cell.Self.position;

					if (x < M3Field.Width - 4)
					{
						_line2_2.Visible = true;
						_line2_2.Self.position = field.Place(cell + 4).Cell.Self.position;
					}
				}
			}
		}
	}
}
