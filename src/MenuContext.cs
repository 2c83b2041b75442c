/*
 * Runs the menu scene. It hands control to the loader scene when data is not loaded, starts music,
 * reopens the book on later visits, adds frame time to play time, and maps Escape to going back or
 * exiting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

class MenuContext : ScreenManager, IEventListener
{
    #region public
    public static bool IsFirst = true;
    public static bool OpenNextPage;

    /// <summary>
    /// Casts the current screen manager, so it is valid only while a MenuContext is current.
    /// </summary>
    public static BookView Book { get { return ((MenuContext)CurManager)._book; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        if (!DataStorage.IsLoaded)
        {
            // Without loaded data, the loader scene takes over with this scene's name, and the
            // rest of setup is skipped.
            LoaderContext.SwitchScene(gameObject.scene.name);
            return;
        }

        _music = GetChild<AudioSource>("music");
        AudioManager.Instance.SetMusic(_music);
        // Every visit after the first starts on the map return screen and logs an open_book event.
        if (!IsFirst)
        {
            StartScreen = "map return";
            new AE_OpenBook().Send();
        }

        EventsManager.Instance.AddListener((int)MatchEventType.Match, this);
    }

    protected override void OnStart()
    {
        base.OnStart();
        // The first visit only clears the flag; later visits reopen the book at the player's
        // stored last page.
        if (IsFirst)
            IsFirst = false;
        else
            Book.Open(DataStorage.Player.LastBookPage, true);
    }

	void Update ()
    {
        // Time scale is reapplied every frame from the inspector value.
        Time.timeScale = _timeScale;
        DataStorage.Player.PlayTime += Time.deltaTime;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
            // Escape does nothing while bundles load. On a base screen it asks to exit; otherwise
            // it goes back one screen.
            if (CurScreen.name == "load_bundle")
                return;
            
			if (CurScreen.IsBase)
				YManager.AppTryExit();
			else
                MoveScreenBack(string.Empty);
		}
    }

    public bool OnEvent(int type, string eventData, int eventParam, ExtMonoBeh sender)
    {
        if (type == (int)MatchEventType.Match)
        {
            this.GetScreen<MapWnd>().OnFinishBookOpen();
        }
        return false;
    }

    protected override void OnChangeResolution(bool landscape)
    {
        base.OnChangeResolution(landscape);
        MenuCamera.Controller.OnChangeOrientation();
    }
    #endregion

    #region private
    [SerializeField]
    private BookView _book = null;
    private AudioSource _music;

    [SerializeField, Range(0.01f, 2)]
    private float _timeScale = 1;
    #endregion
}
