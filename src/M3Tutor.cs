/*
 * Static helpers shared by the level tutorials, with the tutor window kept in Wnd. Init must run
 * before any helper that uses Wnd. TurnOff hides the window, calls SetValidTouch(-1, -1) and
 * SetTutor(null) on the field, and clears Wnd.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

static class M3Tutor
{
	static public Match3TutorWnd Wnd;

	static public void Init()
	{
		Wnd = (Match3TutorWnd)ScreenManager.CurManager.GetScreen("tutor");
		Wnd.Visible = true;
		// Square screens count as landscape, since the test is >=.
		Wnd.OnChangeOrientation(Screen.width >= Screen.height);
	}

	static public void TurnOff(M3FieldView field)
	{
		Wnd.Visible = false;
		field.SetValidTouch(-1, -1);
		field.SetTutor(null);
		Wnd = null;
	}

	static public void MakeWantTap(M3FieldView field)
	{
		Wnd.ShowArrow(field.GetCellTransform(0), -1);
		field.SetValidTouch(M3Field.Size, M3Field.Size);
		field.HideTips();
	}

	static public void SetValidTouch(M3FieldView field, int from, int to)
	{
		field.SetValidTouch(from, to);
		field.HideTips();
	}

	static public void WaitFieldStatic(M3FieldView field, UnityAction<M3FieldView> cb)
	{
		// Clears the tutor text, then polls IsStatic every 0.1 s in a coroutine hosted by
		// DataLoader and invokes the callback once.
		Wnd.Setup(string.Empty, null, -1);
		DataLoader.Instance.StartCoroutine(WaitStatic(field, cb));
	}

	static IEnumerator WaitStatic(M3FieldView field, UnityAction<M3FieldView> cb)
	{
		while(!field.IsStatic())
		{
			yield return new WaitForSeconds(.1f);
		}

		cb.Invoke(field);
	}

	static public void ShowTips(M3FieldView field, params int[] places)
	{
		for(int i = 0; i < places.Length; i++)
		{
			// Negative indices are skipped, so a caller can pass -1 for an unused slot.
			if(places[i] < 0)
			{
				continue;
			}

			field.ShowTips(places[i]);
		}
	}
}
