using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Класс для работы с банлами/префабами, а так же старта некоторых параметров приложения.
/// Через него подгружаются страницы книги, задники, классовые представители и боссы.
/// </summary>
internal class DataLoader : ExtMonoBeh
{
	/// <summary>
	/// Префаб первой страницы
	/// </summary>
	[SerializeField]
	private Page _firstPage;

	/// <summary>
	/// Префаб первого классового представителя(нужен для получения информации о банле)
	/// </summary>
	[SerializeField]
	private PersView _firstPers;

	/// <summary>
	/// Префаб второго классового представителя(нужен для получения информации о банле)
	/// </summary>
	[SerializeField]
	private PersView _secondPers;

	/// <summary>
	/// Префаб первого задника(нужен для получения информации о банле)
	/// </summary>
	[SerializeField]
	private BackView _firstBack;

	/// <summary>
	/// Префаб второго задника(нужен для получения информации о банле)
	/// </summary>
	[SerializeField]
	private BackView _secondBack;

	/// <summary>
	/// Префаб первого босса(нужен для получения информации о банле)
	/// </summary>
	[SerializeField]
	private PersView _firstBoss;

	/// <summary>
	/// Префаб первой страницы челенджа
	/// </summary>
	[SerializeField]
	private Page _firstChallenge;

	/// <summary>
	/// Флаг загрузки префабов
	/// </summary>
	[SerializeField]
	private bool _loadPrefabs = true;

	/// <summary>
	/// Список префабов
	/// </summary>
	private readonly List<GameObject> _prefabs = new List<GameObject>();
	
	/// <summary>
	/// Одиночка
	/// </summary>
	private static DataLoader _instance;

	/// <summary>
	/// Параметры банлов
	/// </summary>
	private DbBundles _bundles;

	/// <summary>
	/// Ссылка на запрос загрузки банла
	/// </summary>
	private UnityWebRequest _request;

	/// <summary>
	/// Асинхронное окончание загрузки банла
	/// </summary>
	private AsyncOperation _async;

	/// <summary>
	/// Параметры текущего банла
	/// </summary>
	private DbBundleLink _bundleParam;

	/// <summary>
	/// Выводилась ли ошибка веба
	/// </summary>
	private bool _showError;

	/// <summary>
	/// Параметры текущей страницы книги; null, пока их нет (тогда у каждого уровня один этап)
	/// </summary>
	public static PageParams CurPageParams;

	/// <summary>
	/// Ошибка последнего запроса банла, пустая строка если ее нет
	/// </summary>
	public string RequestError
	{
		get { return _request != null ? _request.error : string.Empty; }
	}

	/// <summary>
	/// Ссылка на сингелтон
	/// </summary>
	public static DataLoader Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a lost singleton
			// is recreated on a fresh GameObject.
			if (_instance == null)
			{
				// A loader created here has no serialized prefab references and skips OnAwake's
				// table read only if another instance already exists; its _bundles stays null
				// until OnAwake runs on it.
				_instance = new GameObject().AddComponent<DataLoader>();
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// Only the first instance keeps itself; any later scene copy is destroyed at once so the
		// static reference and the bundle table stay unique.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(_instance.gameObject);

			// The bundle table is read once, here, so PagesCount and every Get method depend on
			// this object having woken first.
			_bundles = JsonUtility.FromJson<DbBundles>(ResStorage.GetText("Params/bundles"));
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}

	/// <summary>
	/// Инициализация Firebase
	/// </summary>
	public void InitFirebase()
	{
		AnalyticsManager.Init(SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// Колчество страниц(включая титульную)
	/// </summary>
	public int PagesCount
	{
		// One is added for the title page, which lives in _firstPage and has no entry in
		// _bundles.Pages; three table entries give four pages.
		get { return _bundles.Pages.Count + 1; }
	}

	/// <summary>
	/// Имя директории с банлами под конкретную платформу
	/// </summary>
	private string Platform
	{
		get
		{
			return "Android/";
		}
	}

	/// <summary>
	/// Возвращает загруженный банл
	/// </summary>
	private AssetBundle GetBundle()
	{
		// UseBundles selects the web request path; otherwise _async holds the file load started in
		// Load, so the cast holds only after Load ran in that mode.
		if (LoaderContext.UseBundles)
		{
			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(_request);
			return bundle;
		}
		else
		{
			return ((AssetBundleCreateRequest) _async).assetBundle;
		}
	}

	/// <summary>
	/// Запускает загрузку банла(для режима с банлами)
	/// </summary>
	public void CallRequest()
	{
		string baseUrl;
		if (LoaderContext.UseBundles)
		{
			baseUrl = "https://cdn.example/assets/";
		}
		else
		{
			baseUrl = Application.dataPath + "/Bundles/";
		}
		string url = baseUrl + Platform;

		// Find returns null when the current link names a bundle absent from the table, and the
		// next line would then throw.
		DbBundleData bandleData = _bundles.Bundles.Find((x) => x.Name == _bundleParam.Bundle);

		// The version number is the cache key; the same URL with a higher version forces a fresh
		// download.
		_request = UnityWebRequest.GetAssetBundle(url + bandleData.Url, bandleData.Version, 0);
		_async = _request.SendWebRequest();

		_showError = false;
	}

	/// <summary>
	/// Загружает бандл и создает из него префаб
	/// </summary>
	/// <param name="bundleParams">параметры банла</param>
	/// <param name="black">показывать затемнение при загрузке</param>
	private IEnumerator Load(DbBundleLink bundleParams, bool black)
	{
		// Only one bundle load runs at a time: callers wait here until the previous Get method
		// clears _request after unloading its bundle.
		while (_request != null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		_bundleParam = bundleParams;

		string baseUrl = Application.dataPath + "/Bundles/";
		DbBundleData bandleData = _bundles.Bundles.Find((x) => x.Name == _bundleParam.Bundle);

		if (LoaderContext.UseBundles)
		{
			baseUrl = "https://cdn.example/assets/";
		}

		string url = baseUrl + Platform;

		if (!LoaderContext.UseBundles)
		{
			_async = AssetBundle.LoadFromFileAsync(url + bandleData.Url);
		}
		else
		{
			_request = UnityWebRequest.GetAssetBundle(url + bandleData.Url, bandleData.Version, 0);
			_async = _request.SendWebRequest();
		}

		bool showProgress = false;
		_showError = false;
		
		LoadBundleWnd wnd = null;
		
		// The loop also keeps spinning while a network or HTTP error stands, so a failed request holds
		// the caller here until CallRequest restarts the request.
		while (!_async.isDone || (_request != null && (_request.isNetworkError || _request.isHttpError)))
		{
			yield return new WaitForSeconds(1f);
			
			// The progress screen appears only if the load is still running after the first
			// one-second wait, so quick loads show no window.
			if (!_async.isDone && !showProgress)
			{
				showProgress = true;
				ScreenManager.CurManager.SwitchScreen("load_bundle " + (black ? "black" : string.Empty));
			}

			if (showProgress)
			{
				if (wnd == null)
				{
					wnd = ScreenManager.CurManager.GetScreen<LoadBundleWnd>();
				}
				wnd.SetProgress(_async.progress);
			}

			// _showError makes the lost-connection screen open once per request; CallRequest
			// resets it for the retry.
			if (_request != null && (_request.isNetworkError || _request.isHttpError) && !_showError)
			{
				_showError = true;
				ScreenManager.CurManager.SwitchScreen("lost_connection " + (black ? "black" : string.Empty));
			}
		}

		// The screen is popped only when this coroutine pushed it, keeping the screen stack
		// balanced.
		if (showProgress)
		{
			ScreenManager.CurManager.MoveScreenBack(string.Empty);
		}
	}

	/// <summary>
	/// Загружает префаб страницы
	/// </summary>
	/// <param name="pageIdx">индекс страницы</param>
	/// <param name="onComplete">колбэк конца загрузки</param>
	/// <param name="black">показ затемнения</param>
	public IEnumerator GetPage(int pageIdx, UnityAction<GameObject> onComplete, bool black = false)
	{
		// 0 нулевая страница, на 1 меньше(чтобы лишний раз не париться над _bundles.Pages)
		if (pageIdx < 0)
		{
			pageIdx = 0;
		}

		// Indexes are clamped into 0..Pages.Count; with 5 table pages, 9 becomes 5 and maps to
		// Pages[4].
		if (pageIdx > _bundles.Pages.Count)
		{
			pageIdx = _bundles.Pages.Count;
		}

		// титульная страница не банлится
		if (pageIdx == 0)
		{
			onComplete(_firstPage.gameObject);
			yield break;
		}

		// Page numbers start at the title page, so table entry N-1 holds page N.
		DbBundleLink bundleParams = _bundles.Pages[pageIdx - 1];

		// префабы не бывают из банлов(для отладки)
		if (_prefabs.Count > 0)
		{
			GameObject prefab = _prefabs.Find((x) => x.name == bundleParams.Name);
			onComplete(prefab);
			yield break;
		}

		yield return Load(bundleParams, black);

		// Must follow Load, which leaves _request or _async pointing at this asset's finished
		// load.
		AssetBundle bundle = GetBundle();

		// создаем игровой объект из банла
		GameObject page = bundle.LoadAsset<GameObject>(bundleParams.Name);

		// выгружаем банл
		bundle.Unload(false);

		// Clearing _request releases the wait at the start of Load for the next queued request.
		_request = null;

		onComplete(page);
	}

	/// <summary>
	/// Загружает префаб задника
	/// </summary>
	/// <param name="backName">название бэка</param>
	/// <param name="onComplete">колбэк на конец загрузки</param>
	/// <param name="black">показывать статус загрузки</param>
	public IEnumerator GetBack(string backName, UnityAction<GameObject> onComplete, bool black = false)
	{
		// Backgrounds are stored under the name plus the "_back" suffix, so "forest" looks for
		// "forest_back".
		string bundleName = backName + "_back";
		// первый бэк не банлуется
		if (_firstBack.name == bundleName)
		{
			onComplete(_firstBack.gameObject);
			yield break;
		}

		// второй бэк не банлуется
		if (_secondBack.name == bundleName)
		{
			onComplete(_secondBack.gameObject);
			yield break;
		}

		// The bundle link for a background is looked up in the Personages list by the name without
		// the suffix.
		DbBundleLink bundleParams = _bundles.Personages.Find((x) => x.Name == backName);

		// префабы не бывают из банлов(для отладки)
		if (_prefabs.Count > 0)
		{
			GameObject prefab = _prefabs.Find((x) => x.name == bundleName);
			onComplete(prefab);
			yield break;
		}

		yield return Load(bundleParams, black);

		AssetBundle bundle = GetBundle();
		// создаем игровой объект из банла
		GameObject back = bundle.LoadAsset<GameObject>(bundleName);

		// выгружаем банл

		bundle.Unload(false);
		_request = null;

		onComplete(back);
	}

	/// <summary>
	/// Загружает префаб классового представителя
	/// </summary>
	/// <param name="persName">класс представителя</param>
	/// <param name="onComplete">колбэк на конец загрузки</param>
	/// <param name="black">показывать статус загрузки</param>
	public IEnumerator GetPers(string persName, UnityAction<GameObject> onComplete, bool black = false)
	{
		// первый и второй классовые представители не банлуются
		if (_firstPers.name == persName)
		{
			onComplete(_firstPers.gameObject);
			yield break;
		}

		if (_secondPers.name == persName)
		{
			onComplete(_secondPers.gameObject);
			yield break;
		}

		DbBundleLink bundleParams = _bundles.Personages.Find((x) => x.Name == persName);

		// префабы не бывают из банлов(для отладки)
		if (_prefabs.Count > 0)
		{
			GameObject prefab = _prefabs.Find((x) => x.name == bundleParams.Name);
			onComplete(prefab);
			yield break;
		}

		yield return Load(bundleParams, black);

		AssetBundle bundle = GetBundle();
		// создаем игровой объект из банла
		GameObject pers = bundle.LoadAsset<GameObject>(persName);

		// выгружаем банл
		bundle.Unload(false);
		_request = null;

		onComplete(pers);
	}

	/// <summary>
	/// Загружает префаб страниц челенджа
	/// </summary>
	/// <param name="challengeIdx">индекс странцы</param>
	/// <param name="onComplete">колбэк на конец загрузки</param>
	/// <param name="black">показывать статус загрузки</param>
	public IEnumerator GetChallenge(int challengeIdx, UnityAction<GameObject> onComplete, bool black = false)
	{
		// The index is capped by the page count, not the challenge count, so a shorter Challenges
		// list can still be indexed past its end.
		if (challengeIdx >= _bundles.Pages.Count)
		{
			challengeIdx = _bundles.Pages.Count - 1;
		}

		DbBundleLink bundleParams = _bundles.Challenges[challengeIdx];

		// первая страница не банлуется
		if (bundleParams.Name == _firstChallenge.name || (string.IsNullOrEmpty(bundleParams.Bundle)))
		{
			onComplete(_firstChallenge.gameObject);
			yield break;
		}

		// префабы не бывают из банлов(для отладки)
		if (_prefabs.Count > 0)
		{
			GameObject prefab = _prefabs.Find((x) => x.name == bundleParams.Name);
			onComplete(prefab);
			yield break;
		}

		yield return Load(bundleParams, black);

		AssetBundle bundle = GetBundle();
		// создаем игровой объект из банла
		GameObject page = bundle.LoadAsset<GameObject>(bundleParams.Name);

		// выгружаем банл
		bundle.Unload(false);
		_request = null;

		onComplete(page);
	}

	/// <summary>
	/// Есть ли банл у челенджа(или это личегда не банлированная страница первая)
	/// </summary>
	public bool HaveChalenge(int pageIdx)
	{
		for (int i = 0; i < _bundles.Challenges.Count; i++)
		{
			// Challenge ids count from 1 while the page index here counts from 0, so page 2
			// matches Id 3.
			if (_bundles.Challenges[i].Id == pageIdx + 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Загружает префаб босса
	/// </summary>
	/// <param name="persName">имя босса</param>
	/// <param name="onComplete">колбэк на конец загрузки</param>
	/// <param name="black">показывать статус загрузки</param>
	public IEnumerator GetBoss(string persName, UnityAction<GameObject> onComplete, bool black = false)
	{
		if (_firstBoss.name == persName)
		{
			onComplete(_firstBoss.gameObject);
			yield break;
		}

		DbBundleLink bundleParams = _bundles.Personages.Find((x) => x.Name == persName);

		// префабы не бывают из банлов(для отладки)
		if (_prefabs.Count > 0)
		{
			GameObject prefab = _prefabs.Find((x) => x.name == bundleParams.Name);
			onComplete(prefab);
			yield break;
		}

		yield return Load(bundleParams, black);

		AssetBundle bundle = GetBundle();
		// создаем игровой объект из банла
		GameObject pers = bundle.LoadAsset<GameObject>(persName);

		// выгружаем банл
		bundle.Unload(false);

		_request = null;

		onComplete(pers);
	}

	
	void OnApplicationPause(bool pauseStatus)
	{
		// Nothing is saved or reported before the data tables finish loading, since Saver would
		// write half-built state.
		if (pauseStatus && DataStorage.IsLoaded)
		{
			// Сохранение при сворачивании
			Saver.DoSave();
			var ae = new AnalyticEvent("pause_game");
			ae.Send();
		}
		else if (!pauseStatus && DataStorage.IsLoaded)
		{
			var ae = new AE_ResumeGame();
			ae.Send();
		}
	}
}
