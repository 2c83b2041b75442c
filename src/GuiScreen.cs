using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A screen or popup of the ScreenManager. The GuiScreens inside it are its nodes: panels shown in
/// it with ShowNode, or switched to like screens. Every Button under it, except those of its nodes,
/// reports to OnBtnClick by its name.
/// </summary>
internal class GuiScreen : ExtMonoBeh
{
    /// <summary>
    /// The ClickAction.Action that goes back instead of switching.
    /// </summary>
    private const string BackAction = "_back_";
    private const string ShowAnim = "screen_show";
    private const string HideAnim = "screen_hide";

    /// <summary>
    /// A base screen replaces the whole back stack when switched to; any other is shown over it.
    /// </summary>
    [SerializeField]
    private bool _isBase;

    private ScreenManager _manager;
    private bool _loaded;

    public bool IsBase { get { return _isBase; } }

    /// <summary>
    /// Set from the "name tag param" string before OnShow: "pers  5" gives an empty tag and 5.
    /// </summary>
    public string ShowTag { get; set; }
    public int ShowParam { get; set; }

    /// <summary>
    /// The manager that found this screen; a screen outside any manager uses the current one.
    /// </summary>
    public ScreenManager Manager
    {
        get { return _manager != null ? _manager : ScreenManager.CurManager; }
        internal set { _manager = value; }
    }

    /// <summary>
    /// The screen this node belongs to, or null for a screen.
    /// </summary>
    public GuiScreen Parent { get { return FindOwner(transform.parent); } }

    protected float OnShowAnimLength { get { return AnimLength(ShowAnim); } }

    /// <summary>
    /// Back is true when the screen comes back on top after the one over it was closed: it keeps its
    /// place among its siblings. Anim plays the show animation.
    /// </summary>
    public void Show(bool back, bool anim)
    {
        Visible = true;
        if (!back)
            transform.SetAsLastSibling();
        Load();

        if (anim)
            PlayAnim(ShowAnim);
        OnShow();
    }

    /// <summary>
    /// Runs OnLoad once. The manager loads its screens at start, as callers set some up before
    /// showing them (TutorStory, M3Tutor); a node, or a screen outside a manager, loads on its first
    /// Show.
    /// </summary>
    internal void Load()
    {
        if (_loaded)
            return;
        _loaded = true;
        // The nodes are active while OnLoad looks for what is inside them, then start hidden.
        var nodes = Nodes().ToList();
        foreach (var node in nodes)
            node.Visible = true;

        OnLoad();
        // After OnLoad, so the buttons of the items cloned there report too.
        foreach (var btn in GetComponentsInChildren<Button>(true))
        {
            var b = btn;
            if (FindOwner(b.transform) == this)
                b.onClick.AddListener(() => OnButton(b));
        }

        foreach (var node in nodes)
            node.Visible = false;
    }

    internal void Hide()
    {
        if (_loaded && Visible)
            OnHide();
        Visible = false;
    }

    internal void SetShowArgs(string[] args, int first)
    {
        ShowTag = args.Length > first ? args[first] : string.Empty;
        ShowParam = args.Length > first + 1 ? Helper.Parse(args[first + 1]) : 0;
    }

    /// <summary>
    /// A node of this screen of that name comes first; any other name goes to the Manager.
    /// </summary>
    public void SwitchScreen(string screen)
    {
        var args = screen.Split(' ');
        var node = GetScreenNode(args[0]);
        if (node != null)
            Manager.Switch(node, args);
        else
            Manager.SwitchScreen(screen);
    }

    public void DelayedSwitch(string screen, float delay)
    {
        StartCoroutine(Wait(delay, () => SwitchScreen(screen)));
    }

    /// <summary>
    /// Goes back once the hide animation has played, then calls onBack.
    /// </summary>
    public void DelayedMoveBack(UnityAction onBack = null)
    {
        AfterAnim(HideAnim, () =>
        {
            Manager.MoveScreenBack();
            if (onBack != null)
                onBack();
        });
    }

    public void DelayedHideNode()
    {
        AfterAnim(HideAnim, Hide);
    }

    /// <summary>
    /// Any object under the screen of that name, node or not.
    /// </summary>
    public GameObject GetNode(string nodeName)
    {
        var node = GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == nodeName);
        return node != null ? node.gameObject : null;
    }

    public T GetNode<T>() where T : GuiScreen
    {
        return Nodes().OfType<T>().FirstOrDefault();
    }

    public GuiScreen GetScreenNode(string nodeName)
    {
        return Nodes().FirstOrDefault(x => x.name == nodeName);
    }

    /// <summary>
    /// Takes "name tag param"; a name that is not a node of this screen shows nothing.
    /// </summary>
    public void ShowNode(string node)
    {
        var args = node.Split(' ');
        var wnd = GetScreenNode(args[0]);
        if (wnd == null)
            return;
        wnd.SetShowArgs(args, 1);
        wnd.Show(false, true);
    }

    public void ShowNode(GuiScreen node, string tagParam = null)
    {
        node.SetShowArgs((tagParam ?? string.Empty).Split(' '), 0);
        node.Show(false, true);
    }

    public void HideNodes()
    {
        foreach (var node in Nodes())
            node.Hide();
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnChangeOrientation(bool landscape)
    {
    }

    /// <summary>
    /// Does the button's ClickAction: its sound, its node, then its screen or "_back_", which goes
    /// back from a screen and hides a node. A node passes a button without one to its screen.
    /// </summary>
    protected virtual void OnBtnClick(string btn, ClickAction action)
    {
        if (action == null)
        {
            if (Parent != null)
                Parent.OnBtnClick(btn, null);
            return;
        }

        if (!string.IsNullOrEmpty(action.Sound))
            AudioManager.Instance.PlaySound(action.Sound, false, 0f);
        if (!string.IsNullOrEmpty(action.Node))
            ShowNode(action.Node);

        if (action.Action == BackAction)
        {
            if (Manager.CurScreen == this)
                DelayedMoveBack();
            else
                DelayedHideNode();
        }
        else if (!string.IsNullOrEmpty(action.Action))
            SwitchScreen(action.Action);
    }

    /// <summary>
    /// While a tutorial restricts touches, only the buttons it names work.
    /// </summary>
    private void OnButton(Button btn)
    {
        if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(btn.name))
            return;

        OnBtnClick(btn.name, btn.GetComponent<ClickAction>());

        if (ScreenManager.ValidTouch != null)
            Tutorial.Instance.OnValidTouchTouched(btn.name);
    }

    private IEnumerable<GuiScreen> Nodes()
    {
        return GetComponentsInChildren<GuiScreen>(true).Where(x => x.Parent == this);
    }

    /// <summary>
    /// The nearest screen at or above t.
    /// </summary>
    private static GuiScreen FindOwner(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var wnd = t.GetComponent<GuiScreen>();
            if (wnd != null)
                return wnd;
        }
        return null;
    }

    private float AnimLength(string clip)
    {
        var anim = GetComponent<Animation>();
        return anim != null && anim[clip] != null ? anim[clip].length : 0f;
    }

    private float PlayAnim(string clip)
    {
        var length = AnimLength(clip);
        if (length > 0f)
            GetComponent<Animation>().Play(clip);
        return length;
    }

    /// <summary>
    /// Without that animation, done runs at once.
    /// </summary>
    private void AfterAnim(string clip, UnityAction done)
    {
        var length = PlayAnim(clip);
        if (length > 0f)
            StartCoroutine(Wait(length, done));
        else
            done();
    }

    private IEnumerator Wait(float seconds, UnityAction done)
    {
        yield return new WaitForSeconds(seconds);
        done();
    }
}
