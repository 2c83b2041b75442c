using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The context of a scene: finds its screens (the GuiScreens under it) by name and keeps the back
/// stack. A base screen replaces the whole stack; any other screen or node is shown over the
/// current one, which stays visible and gets OnShow again when the player comes back to it.
/// </summary>
internal class ScreenManager : ExtMonoBeh
{
    public static ScreenManager CurManager { get; private set; }

    /// <summary>
    /// The names a tutorial allows to be touched; null allows everything.
    /// </summary>
    public static List<string> ValidTouch;

    [SerializeField]
    private string _startScreen;

    private readonly List<GuiScreen> _stack = new List<GuiScreen>();
    private List<GuiScreen> _screens = new List<GuiScreen>();
    private bool _landscape;

    /// <summary>
    /// The "name tag param" switched to at start.
    /// </summary>
    public string StartScreen
    {
        get { return _startScreen; }
        set { _startScreen = value; }
    }

    public GuiScreen CurScreen { get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        CurManager = this;
        _landscape = Screen.width > Screen.height;
        FindScreens();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Found again, as screens may have been added after Awake; the screens are loaded, then all
        // start hidden.
        FindScreens();
        foreach (var wnd in _screens.Where(x => x.Parent == null))
        {
            wnd.Visible = true;
            wnd.Load();
        }
        foreach (var wnd in _screens)
            wnd.Visible = false;

        if (!string.IsNullOrEmpty(StartScreen))
            SwitchScreen(StartScreen);
    }

    /// <summary>
    /// Takes "name tag param", e.g. "level_info challenge 3" or "pers  5" (empty tag).
    /// </summary>
    public void SwitchScreen(string screen)
    {
        var args = screen.Split(' ');
        var wnd = GetScreen(args[0]);
        if (wnd == null)
        {
            Helper.LogError("No screen " + args[0]);
            return;
        }
        Switch(wnd, args);
    }

    internal void Switch(GuiScreen wnd, string[] args)
    {
        if (wnd.IsBase)
        {
            while (_stack.Count > 0)
                Pop();
        }

        _stack.Remove(wnd);
        _stack.Add(wnd);
        wnd.SetShowArgs(args, 1);
        wnd.Show(false, true);
    }

    /// <summary>
    /// Without a name, closes the current screen. With one, closes screens until it is on top, or
    /// switches to it when it is not in the stack.
    /// </summary>
    public void MoveScreenBack(string screen = null)
    {
        var count = _stack.Count;
        if (string.IsNullOrEmpty(screen))
        {
            if (count > 1)
                Pop();
        }
        else
        {
            while (_stack.Count > 1 && CurScreen.name != screen)
                Pop();
            if (CurScreen == null || CurScreen.name != screen)
            {
                SwitchScreen(screen);
                return;
            }
        }

        if (_stack.Count < count)
            CurScreen.Show(true, false);
    }

    public bool HaveScreenBack(string screen)
    {
        return _stack.Exists(x => x.name == screen);
    }

    public T GetScreen<T>() where T : GuiScreen
    {
        return _screens.OfType<T>().FirstOrDefault();
    }

    public GuiScreen GetScreen(string screen)
    {
        return _screens.Find(x => x.name == screen);
    }

    /// <summary>
    /// Tells the screens in the stack that the screen turned.
    /// </summary>
    protected virtual void OnChangeResolution(bool landscape)
    {
        foreach (var wnd in _stack.ToArray())
        {
            if (wnd.Visible)
                wnd.OnChangeOrientation(landscape);
        }
    }

    private void LateUpdate()
    {
        var landscape = Screen.width > Screen.height;
        if (landscape != _landscape)
        {
            _landscape = landscape;
            OnChangeResolution(landscape);
        }
    }

    private void Pop()
    {
        var wnd = CurScreen;
        _stack.RemoveAt(_stack.Count - 1);
        wnd.Hide();
    }

    /// <summary>
    /// Screens before nodes, so a name finds a screen before a node of the same name.
    /// </summary>
    private void FindScreens()
    {
        _screens = GetComponentsInChildren<GuiScreen>(true).OrderBy(x => x.Parent != null).ToList();
        foreach (var wnd in _screens)
            wnd.Manager = this;
    }
}
