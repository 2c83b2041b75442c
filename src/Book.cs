/*
 * Drives a two-page animated book: it opens, then flips forward or back through pages fetched from
 * DataLoader. Each page is instantiated from a loaded prefab and skinned to one of two bone sets.
 * Both sets contain the second of the three bone chains. bookPages[_bookPageID] is the page being
 * shown. DoOpen and DoNextPage are coroutines that set up state and start animations, and Update
 * runs the timers, scrubs the animation and finalises each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Book : ExtMonoBeh
{
	const float OpenTime = 2f;

	[Header("Book Parts")]
	public Animation anim;
	bool _isOpen;
	bool _doOpen;
	bool _doFlip;
	bool _loadingPage;
	float _timer;
	float _openTime;
	string animName;

	public List<GameObject> masks;
	public Transform[] rootBones;
	List<Transform>[] _bookBones;
	
	[Header("Edit Fields")]
	int _bookPageID;
    int _loadPageID;
	public Page[] bookPages;
	BookView _bookView;

    [Header("Sounds")]
    public AudioClip[] flipPages;

    private AudioSource _audioSource;
    Vector3 _pos0;
	Vector3 _pos1;
	TableMaterialController _tableMaterialController;
	BookMaterialController _bookMaterialController;
	private GameObject _pagePrefab;

    protected override void OnAwake()
	{
		base.OnAwake();
		_bookView = GetComponent<BookView>();
        _audioSource = GetComponent<AudioSource>();

        // Three root bones are required. Set 0 joins chains 1 and 2, and set 1 joins chains 2 and
        // 3.
        var bonesBranch1 = CollectBones(rootBones[0]);
		var bonesBranch2 = CollectBones(rootBones[1]);
		var bonesBranch3 = CollectBones(rootBones[2]);

		_bookBones = new List<Transform>[2];
		_bookBones[0] = new List<Transform>(bonesBranch1);
		_bookBones[0].AddRange(bonesBranch2);
		_bookBones[1] = new List<Transform>(bonesBranch2);
		_bookBones[1].AddRange(bonesBranch3);
		
		bookPages = new Page[2];
		_pos0 = _pos1 = transform.position;
		// The open animation moves the book from its start position to the same point with x
		// zeroed.
		_pos1.x = 0f;
		_tableMaterialController = GetComponent<TableMaterialController>();
		_bookMaterialController = GetComponent<BookMaterialController>();

        anim.Play("closed");
	}

    void SetPagePrefab(GameObject page) 
    {
        _pagePrefab = page;
    }

    IEnumerator LoadPage(int loadPageID) 
    {
        // The prefab arrives through the SetPagePrefab callback. DoOpen and DoNextPage instantiate
        // _pagePrefab right after this yield, so they depend on the callback having run by then.
        yield return DataLoader.Instance.GetPage(loadPageID, SetPagePrefab, false);
    }

    List<Transform> CollectBones(Transform firstBone)
	{
		var bones = new List<Transform>();
		for (var bone = firstBone; bone.childCount > 0; bone = bone.GetChild(0))
		{
			bones.Add(bone);
		}
		return bones;
	}

	public void PreloadPage(int idx)
	{
	}

	public bool IsOpen
	{
		get
		{
			return _isOpen;
		}
	}
	public bool IsStatic
	{
		get
		{
			return !_doFlip && !_doOpen && !_loadingPage;
		}
	}

	public IEnumerator DoOpen(int pageID, bool fastOpen = false)
	{
		if (_isOpen) yield break;
        // The requested page is clamped to the range DataLoader reports.
        _loadPageID = Mathf.Clamp(pageID, 0, DataLoader.Instance.PagesCount - 1);
        yield return LoadPage(_loadPageID);

        var page = (Instantiate(_pagePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Page>();
        Helper.HackBundleMaterials(page.gameObject);
        page.SetBones(_bookBones[0]);
		// Stencil IDs 254 and 255 pair with bone sets 0 and 1.
		page.SetStencilID(254);
		bookPages[0] = page;
		bookPages[0].SetStencilID(254);
		animName = "book_doOpen";
		// A fast open finishes on the next frame instead of after two seconds.
		_openTime = fastOpen ? 0.001f : OpenTime;
		_timer = _openTime;
		_doOpen = true;
		anim.Play(animName);

		for (int i = 0; i < masks.Count; i++) {
			masks[i].SetActive(true);
		}
		PlaySound(4);
	}

    public IEnumerator DoNextPage(bool doNextPage)
	{
		// Ignored while closed, opening, loading a page or already flipping.
		if (!_isOpen || _doOpen || _doFlip || _loadingPage) yield break;

        int loadPageID = Mathf.Clamp(_loadPageID + (doNextPage ? 1 : -1), 0, DataLoader.Instance.PagesCount - 1);
        // At the first or last page the clamp returns the current index, so nothing loads.
        if (loadPageID == _loadPageID) yield break;
        // The flag makes IsStatic false during the load and rejects overlapping calls.
        _loadingPage = true;
        yield return LoadPage(loadPageID);
        _loadingPage = false;
        
        bookPages[_bookPageID].StopEmit();
		var withID = doNextPage ? 1 : 0;
		var nowID = _bookPageID;
		var newID = 1 - _bookPageID;
		// When the incoming page needs the slot currently shown, the shown page is first moved to
		// the other slot and the index switched. For example, going back from slot 0 moves the
		// current page to slot 1 and puts the new one in slot 0.
		if (withID == _bookPageID)
		{
			bookPages[nowID].SetBones(_bookBones[newID]);
			bookPages[nowID].SetStencilID(newID + 254);
			bookPages[newID] = bookPages[nowID];
			_bookPageID = 1 - _bookPageID;
		}
        
        var page = (Instantiate(_pagePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Page>();
        Helper.HackBundleMaterials(page.gameObject);
        page.SetBones(_bookBones[withID]);
		page.SetStencilID(withID + 254);
		bookPages[withID] = page;
		anim.Play(animName = doNextPage ? "nextPage" : "prevPage");
		anim[animName].normalizedTime = 0f;
		_loadPageID = loadPageID;
		// The flip lasts one second, because Update sets normalizedTime to 1 − _timer.
		_timer = 1f;
		_doFlip = true;
		_bookView.HideMissions();

		for (int i = 0; i < masks.Count; i++) {
			masks[i].SetActive(true);
		}
		PlaySound();
		// Missions come from the incoming page, which is still in the slot not shown until Update
		// swaps.
		_bookView.ShowMissions(bookPages[1 - _bookPageID].points.ToArray(), bookPages[1 - _bookPageID].GetComponentsInChildren<JailView>());
	}

	void Update()
	{
		if (_doOpen)
		{
			_timer -= Time.deltaTime;
			if (_timer < 0f)
			{
				// Clamping to zero lets the last frame scrub the animation exactly to its end.
				_timer = 0f;
				_doOpen = false;
				_isOpen = true;
				bookPages[_bookPageID].StartEmit();
				masks[1 - _bookPageID].SetActive(false);
				Destroy(_tableMaterialController);
				Destroy(_bookMaterialController);
			}
			var normTime = 1f - _timer / _openTime;
			anim[animName].normalizedTime = normTime;
			transform.position = Vector3.Lerp(_pos0, _pos1, Mathf.Cos(3.14f * _timer / _openTime) * 0.5f + 0.5f);
			if (_tableMaterialController)
			{
				_tableMaterialController.time = normTime;
			}
			if (_bookMaterialController)
			{
				_bookMaterialController.time = normTime;
			}
		}
		if (_doFlip)
		{
			_timer -= Time.deltaTime;
			if (_timer < 0f)
			{
				_timer = 0f;
				_doFlip = false;
				anim.Stop(animName);
				// Destroys the outgoing page, then switches the index to the incoming one.
				Destroy(bookPages[_bookPageID].gameObject);
				_bookPageID = 1 - _bookPageID;
				masks[1 - _bookPageID].SetActive(false);
				bookPages[_bookPageID].StartEmit();
			}

			anim[animName].normalizedTime = 1f - _timer;
		}
	}

	public int CurrentPageIdx
	{
		get
		{
			return _loadPageID;
		}
	}

	public Page CurrentPage
	{
		get
		{
			return bookPages[_bookPageID];
		}
	}

	public void ShowMissions(bool afterOpen)
	{
		// True selects the page shown; false selects the other slot, which holds the incoming page
		// during a flip.
		if (afterOpen)
		{
			_bookView.ShowMissions(bookPages[_bookPageID].points.ToArray(), bookPages[_bookPageID].GetComponentsInChildren<JailView>());
		} else
		{
			_bookView.ShowMissions(bookPages[1 - _bookPageID].points.ToArray(), bookPages[1 - _bookPageID].GetComponentsInChildren<JailView>());
		}
	}

    void PlaySound(ulong delay = 0)
    {
        var index = Random.Range(0, flipPages.Length);
        _audioSource.clip = flipPages[index];
        // The delay is in seconds; DoOpen passes 4.
        _audioSource.PlayDelayed(delay);
    }
}

class BookAnimationEvents : ExtMonoBeh
{
	/// <summary>
	/// The callbacks start as empty delegates, so invoking them needs no null check.
	/// </summary>
	public UnityAction OnFinishOpen = () => { };
	public UnityAction OnShowMission = () => { };
	public UnityAction OnFinishPageChange = () => { };

	void OnPlayShowMission()
	{
		OnShowMission();
	}

	void OnFinishPlayOpen()
	{
		OnFinishOpen();
        EventsManager.Instance.Invoke(3, "open");
    }

    void OnFinishPlayPageChange()
	{
		OnFinishPageChange();
        EventsManager.Instance.Invoke(3, "flip");
    }
}
