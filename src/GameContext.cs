/*
 * GameContext runs the game scene. On awake it sends play back to the loader scene when storage
 * isn't loaded, builds a level from _loadLevel if none is set, connects the music and listens for
 * the hidden camera event. On start it loads the background and then the character, in that order,
 * because OnLoadPers hands the character to the background. Update swings the background parallax
 * between -1 and 1, adds to play time and applies the time scale. Static accessors read the
 * character, background and hidden camera from the current manager.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

class GameContext : ScreenManager, IEventListener
{
	[SerializeField] [Range(-1f, 1f)] float _paralax = -1f;
	[SerializeField] RectTransform _charMark0;
	[SerializeField] RectTransform _charMark1;
	[Space(10)]
	[SerializeField] [Range(0.01f, 2f)] float _timeScale = 1f;
	[SerializeField] int _loadLevel = 1;
	[SerializeField] BossController _bossPlace;
	[SerializeField] HiddenCamera _hiddenCamera;

	float _paralaxDir;
	float _paralaxSpeed;
	BackView _back;
	AudioSource _music;
	PersView _pers;

	protected override void OnAwake()
	{
		base.OnAwake();

		if (!DataStorage.IsLoaded)
		{
			LoaderContext.SwitchScene(gameObject.scene.name);
			return;
		}

		// _loadLevel is 1-based and split into groups of 30: level 31 loads (1,0) and level 30
		// loads (0,29).
		if (GameData.Level == null)
			GameData.SetupGame(M3Level.Load((_loadLevel - 1) / 30, (_loadLevel - 1) % 30), 0, _loadLevel);

		// Parallax starts at -1, heading toward +1.
		_paralax = -1f;
		_paralaxDir = 1f;
		_music = this.GetChild<AudioSource>("music");
		AudioManager.Instance.SetMusic(_music);
		EventsManager.Instance.AddListener((int)EventType.HiddenCamera, this);
		_hiddenCamera.Visible = false;
	}

	protected override void OnStart()
	{
		base.OnStart();
		StartCoroutine(LoadPrefabs());
	}

	void OnLoadBack(GameObject prefab)
	{
		_back = Helper.Clone<BackView>(prefab, null);
		Helper.HackBundleMaterials(_back.gameObject);
		_back.SetupViewport(_charMark0, _charMark1);
	}

	void OnLoadPers(GameObject prefab)
	{
		_pers = Helper.Clone<PersView>(prefab, null);
		if (_pers != null)
		{
			_pers.Visible = true;
			Helper.HackBundleMaterials(_pers.gameObject);
			_pers.Self.localPosition = Vector3.zero;
			_pers.Visible = true;
			_back.SetupPers(_pers.transform);
			_pers.CopyFxsesToField(GameWnd.Field);
			_back.OnChangeOrientation();
		}
		GetScreen<GameWnd>().HideBlack();
	}

	IEnumerator LoadPrefabs()
	{
		yield return DataLoader.Instance.GetBack(DataStorage.Player.CurrentPersParams.Name,
		(UnityAction<GameObject>)OnLoadBack);

		yield return DataLoader.Instance.GetPers(DataStorage.Player.CurrentPersParams.Name,
		(UnityAction<GameObject>)OnLoadPers);
	}

	void Update()
	{
		if (_back != null)
		{
			// Speed eases toward a target set by the distance to the end, clamped to 0.05..0.2; at
			// _paralax 0 the distance is 1, so the target is 0.2.
			float dist = Mathf.Abs(_paralaxDir - _paralax);
			dist = Mathf.Clamp(dist, 0.05f, 0.2f);
			_paralaxSpeed = Mathf.Lerp(_paralaxSpeed, dist, Time.deltaTime);
			_paralax += _paralaxDir * Time.deltaTime * _paralaxSpeed;

			// At either end the direction flips and speed drops to 0, so motion eases back in.
			if (_paralax > 0.99f && _paralaxDir > 0f || _paralax < -0.99f && _paralaxDir < 0f)
			{
				_paralaxDir = -_paralaxDir;
				_paralaxSpeed = 0f;
			}

			_back.SetupParalax(_paralax);
		}

		DataStorage.Player.PlayTime += Time.deltaTime;
		// Set every frame, so inspector edits to _timeScale apply live.
		Time.timeScale = _timeScale;
	}

	public BossController BossController { get { return _bossPlace; } }
	public static PersView Pers
	{
		get
		{
			// Gives null when the current manager is not a GameContext.
			GameContext t = CurManager as GameContext;
			return t != null ? t._pers : null;
		}
	}
	public static BackView Back
	{
		get
		{
			GameContext t = CurManager as GameContext;
			return t != null ? t._back : null;
		}
	}

	public bool OnEvent(int type, string eventData, int eventParam, ExtMonoBeh sender)
	{
		if (type == (int)EventType.HiddenCamera)
		{
			_hiddenCamera.Visible = true;

			// "start" loads the prefab; "collect" runs with the parameter divided by 1000, so 1500
			// becomes 1.5.
			if(eventData == "start")
			{
				_hiddenCamera.LoadPrefab("Pers/key");
			}
			if (eventData == "collect")
			{
				_hiddenCamera.Run(eventParam * 0.001f);
			}
		}

		// Always returns false, whichever event arrives.
		return false;
	}

	public static HiddenCamera HiddenCamera { get { return ((GameContext)CurManager)._hiddenCamera; } }

	protected override void OnChangeResolution(bool landscape)
	{
		base.OnChangeResolution(landscape);

		if(_back != null)
			_back.OnChangeOrientation();
		
		_bossPlace.OnChangeOrientation(landscape);
	}
}
