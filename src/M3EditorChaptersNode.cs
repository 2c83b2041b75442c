/*
 * Lists chapter and challenge folders found on disk, each list ending in an extra "NEW" entry, and
 * turns on the entry at ShowParam. The chosen index is passed to the parent M3EditorWnd,
 * immediately under a startup tag or on close. Save writes a JSON summary of the chapter that is
 * on.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;


class M3EditorChaptersNode : GuiScreen
{
	M3EditorChapterItem _sampleChapter;
	readonly List<M3EditorChapterItem> _chapters = new List<M3EditorChapterItem>();
	M3EditorChapterItem _sampleChallenge;
	readonly List<M3EditorChapterItem> _challenges = new List<M3EditorChapterItem>();

	protected override void OnLoad ()
	{
		base.OnLoad ();
		_sampleChapter = GetChild <M3EditorChapterItem> ("item");
		_sampleChallenge = GetChild <M3EditorChapterItem> ("item_challenge");
	}

	protected override void OnShow ()
	{
		base.OnShow ();

		ShowChallenges ();
		ShowChapters ();

		// More than one entry means at least one real chapter besides "NEW".
		if (ShowTag == "startup" && _chapters.Count > 1)
		{
			for (int a = 0; a < _chapters.Count; a++)
			{
				if (_chapters [a].IsOn)
				{
					((M3EditorWnd)Parent).SetChapter (a, true);
				}
			}
			DelayedHideNode ();
		}
		if (ShowTag == "startupChallenge" && _challenges.Count > 1)
		{
			for (int a = 0; a < _challenges.Count; a++)
			{
				if (_challenges [a].IsOn)
				{
					((M3EditorWnd)Parent).SetChallenge (a, true);
				}
			}
			DelayedHideNode ();
		}
	}

	void ShowChapters ()
	{
		int count = 0;
		string path = M3Level.Path ();
		// Counts consecutively numbered folders, stopping at the first gap. With folders 0, 1 and
		// 2, count becomes 3 and then 4, and the last entry is relabelled "NEW".
		while (Directory.Exists (path + count))
			count++;
		count++;

		Helper.ResizePool (_chapters, _sampleChapter, count);
		for (int a = 0; a < count; a++)
		{
			_chapters[a].SetName (a.ToString ());
			_chapters[a].IsOn = (a == ShowParam);
		}
		_chapters[_chapters.Count - 1].SetName ("NEW");
	}

	void ShowChallenges ()
	{
		int count = 0;
		string path = M3Level.PathChallenges ();
		while (Directory.Exists (path + count))
			count++;
		count++;

		Helper.ResizePool (_challenges, _sampleChallenge, count);
		for (int a = 0; a < count; a++)
		{
			_challenges[a].SetName (a.ToString ());
			_challenges[a].IsOn = (a == ShowParam);
		}
		_challenges[_challenges.Count - 1].SetName ("NEW");
	}


	protected override void OnBtnClick (string btn, ClickAction action)
	{
		// Closing passes false where the startup path passes true.
		if (btn == "btn_close")
		{
			for (int a = 0; a < _chapters.Count; a++)
			{
				if (_chapters [a].IsOn)
				{
					((M3EditorWnd)Parent).SetChapter (a, false);
				}
			}
			DelayedHideNode ();
		}
		else if (btn == "btn_save")
		{
			for (int a = 0; a < _chapters.Count; a++)
			{
				if (_chapters [a].IsOn)
				{
					SaveJsonFor (a);
					break;
				}
			}
		}
		
		// This is a separate if, so btn_close and btn_save also fall through to base.OnBtnClick.
		if (btn == "btn_challenge_close")
		{
			for (int a = 0; a < _challenges.Count; a++)
			{
				if (_challenges [a].IsOn)
				{
					((M3EditorWnd)Parent).SetChallenge (a, false);
				}
			}
			DelayedHideNode ();
		}
		else if (btn == "btn_challenge_save")
		{
			
		}
		else
			base.OnBtnClick (btn, action);
	}

	/// <summary>
	/// Loads levels 0 to 29 of the chapter and records, per level, iteration 0's boss prefab (empty
	/// when there is none) and its ChallengeIdx, then writes chapterN.json under the project's
	/// Resources/levels folder.
	/// </summary>
	void SaveJsonFor (int chapter)
	{
		var def = new M3Chapter ();
		for (int i = 0; i < 30; i++)
		{
			var lvl = M3Level.Load (chapter, i);
			if (lvl.Iterations[0].Boss != null)
			{
				def.Bosses.Add (lvl.Iterations[0].Boss.Prefab);
			}
			else
			{
				def.Bosses.Add (string.Empty);
			}
			def.Challenges.Add (lvl.ChallengeIdx);
		}

		string path = Application.dataPath + "/Resources/levels/" + "chapter" + chapter + ".json";
		var bytes = System.Text.Encoding.UTF8.GetBytes (JsonUtility.ToJson (def));
		var stream = File.Create (path);
		stream.Write (bytes, 0, bytes.Length);
		stream.Flush ();
		stream.Close ();
	}
}
