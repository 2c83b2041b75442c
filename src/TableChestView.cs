/*
 * Drives a clickable chest of one TableChestType. OnAwake finds the child parts, sends both
 * buttons to OnClick and starts hidden. OnFinishBookOpen reveals the chest after a per-type delay
 * with spawn and idle animations, or keeps it hidden. Update keeps the ad button, timer and
 * material in step with the ad cooldown. Opening sends a command to the screen manager and sets
 * _waitBack, so the chest flies back once the "map" screen is current again.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

internal class TableChestView : ClickableCollider
{
    [SerializeField]
    private TableChestType _type;

    [SerializeField]
    private Material _inactive;
    
    private Animation _anims;
    private GuiScreen _gui;
    private Text _buyPrice;
    private ExtMonoBeh _adsTimerBkg;
    private TimerText _adsTimer;
    private ClickableCollider _adsBtn;
    private ClickableCollider _buyBtn;
    private FlyToCamera _fly;
    private bool _waitBack;
    private Material _mat;
    /// <summary>
    /// True while the _inactive material is applied.
    /// </summary>
    private bool _matSwitched;

    protected override void OnAwake()
    {
        base.OnAwake();
        _anims = GetComponentInChildren<Animation>();
        _gui = this.GetChild<GuiScreen>("Canvas");
        _buyPrice = this.GetChild<Text>("txt_buy_chest_price");
        _adsTimerBkg = this.GetChild<ExtMonoBeh>("btn_chestGreen_timer");
        _adsTimer = this.GetChild<TimerText>("txt_chest_timer");
        _adsBtn = this.GetChild<ClickableCollider>("btn_chestGreen");
        if (_adsBtn != null)
        {
            _adsBtn.clickAction += (x) => OnClick();
        }
        _buyBtn = this.GetChild<ClickableCollider>("btn_chestBlue");
        if (_buyBtn != null)
        {
            _buyBtn.clickAction += (x) => OnClick();
        }

        _fly = GetComponent<FlyToCamera>();

        var renderers = GetComponentsInChildren<MeshRenderer>();
        // The first renderer's material, put back on every renderer when SwitchMaterials switches
        // back.
        _mat = renderers[0].material;
        
        // Stays hidden until OnFinishBookOpen shows it.
        Visible = false;
    }

    protected override void OnClick()
    {
        base.OnClick();

        // && binds tighter than ||, so Crystal chests always open, and Ads chests open only with
        // an ad loaded and the cooldown over.
        if(_type == TableChestType.Crystal || _type == TableChestType.Ads && AdsManager.IsVadLoaded && DataStorage.Player.ChestAdsTimer <= Helper.TimeStamp)
        {
            float wait = 0;
            if (_fly != null)
            {
                _fly.StartFly();
                // Gives the fly animation 0.15 s before the screen switches.
                wait = 0.15f;
            }

            new TweenWait(wait, () =>
            {
                _waitBack = true;
                // The command includes the type's integer value.
                ScreenManager.CurManager.SwitchScreen("chest_reward_open chest " + (int)_type);
            }).DoAlive();
        }
        
        if(_type == TableChestType.Auction)
            ScreenManager.CurManager.SwitchScreen("chest_reward_info");
    }
    
    public TableChestType Type => _type;

    public void OnFinishBookOpen()
    {
        if (_type == TableChestType.Puzzle)
        {
            Visible = false;
            return;
        }

        if (_type == TableChestType.Auction)
        {
            // An auction chest whose product is missing or already has a receipt stays hidden.
            Product prod = InappManager.InApp?.products.WithID(Inapps.chest_auction.ToString());
            if (prod == null || prod.hasReceipt)
            {
                Visible = false;
                return;
            }
        }

        // A chest that is already visible keeps its state and does not replay the spawn.
        if (Visible)
            return;

        // Per-type delay: Ads 0.5 s, Crystal 1 s, any other type 0.
        float wait = 0;
        if (_type == TableChestType.Ads)
        {
            wait = 0.5f;
        }
        else if (_type == TableChestType.Crystal)
        {
            wait = 1f;
        }
        else if (_type == TableChestType.Puzzle)
        {
            wait = 1.5f;
        }
        
        new TweenWait(wait, () =>
        {
            Visible = true;

            _gui.Show(false, false);

            if (_buyPrice != null)
            {
                _buyPrice.text = DataStorage.Contants.ChestPrice.ToString();
            }
            
            if (_adsBtn != null)
            {

                // The ad button shows only when the cooldown is over and an ad is loaded; the
                // timer background shows while the cooldown runs.
                _adsBtn.Visible = DataStorage.Player.ChestAdsTimer <= Helper.TimeStamp && AdsManager.IsVadLoaded;
                _adsTimerBkg.Visible = DataStorage.Player.ChestAdsTimer > Helper.TimeStamp;

                if (DataStorage.Player.ChestAdsTimer > Helper.TimeStamp)
                {
                    _adsTimer.ValueLong = DataStorage.Player.ChestAdsTimer - Helper.TimeStamp;
                }
            }

            // Idle is queued to start after the spawn animation ends.
            _anims.Play("chest_spawn");
            _anims.PlayQueued("chest_idle");
        }).DoAlive();
    }

    protected override void Update()
    {
        base.Update();
        if (_adsBtn != null && DataStorage.Player != null)
        {
            _adsBtn.Visible = DataStorage.Player.ChestAdsTimer <= Helper.TimeStamp && AdsManager.IsVadLoaded;
            _adsTimerBkg.Visible = DataStorage.Player.ChestAdsTimer > Helper.TimeStamp;

            if (DataStorage.Player.ChestAdsTimer > Helper.TimeStamp)
            {
                _adsTimer.ValueLong = DataStorage.Player.ChestAdsTimer - Helper.TimeStamp;

                // While the cooldown runs, switch to the inactive material once.
                if (!_matSwitched)
                {
                    SwitchMaterials();
                }
            }
            else if(_matSwitched && AdsManager.IsVadLoaded)
            {
                // Cooldown over with an ad loaded: switch back to the normal material.
                SwitchMaterials();
            }

            // With no ad loaded, the chest shows the inactive material whatever the timer says.
            if (!_matSwitched && !AdsManager.IsVadLoaded)
            {
                SwitchMaterials();
            }
        }

        // Flies back once, after leaving for the reward screen and returning to the map.
        if (_waitBack && ScreenManager.CurManager.CurScreen.name == "map")
        {
            _waitBack = false;
            if (_fly != null)
                _fly.FlyBack();
        }
    }
    /// <summary>
    /// Toggles every mesh renderer between _inactive and the stored material; chest_ready plays on
    /// the switch back to normal.
    /// </summary>
    private void SwitchMaterials()
    {
        var renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (var r in renderers)
        {
            r.material = !_matSwitched ? _inactive : _mat;
        }

        if (_matSwitched)
        {
            _anims.Play("chest_ready");
        }
        _matSwitched = !_matSwitched;
    }
}
