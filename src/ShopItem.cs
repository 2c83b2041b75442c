/*
 * Shop button for one purchase. OnAwake finds the title, up to three icons, the background effect
 * and the price and count slots by child name, and wires the Button to raise OnBuy. The Setup
 * overloads fill it from a resource, a personage, a priced pack or a magic shop item; the pack and
 * magic overloads run a base Setup first and then override the title, count and price. Item and
 * Pers record what is shown, with at most one of them set. GetCount and GetPrice read the numbers
 * back by parsing the displayed text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

class ShopItem : ExtMonoBeh
{
    private Text _title;
    /// <summary>
    /// Filled from children icon1 to icon3; any that are missing stay null and are skipped by every
    /// Setup.
    /// </summary>
    private readonly Image[] _icons = new Image[3];
    private Image _fx;

    private GameObject _saleSlot;
    private GameObject _slot;
    private Text _price;
    private Text _salePrice;

    private GameObject _saleSlotCount;
    private GameObject _slotCount;
    private Text _count;
    private Text _saleCount;

    /// <summary>
    /// Starts as an empty delegate, so OnBuy can be raised without any subscriber.
    /// </summary>
    public UnityAction<ShopItem> OnBuy = delegate { };

    /// <summary>
    /// How many icons fly to the counter when this pack is bought.
    /// </summary>
    [SerializeField]
    private int _flyCount = 5;

    public int FlyCount
    {
        get { return _flyCount; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _title = this.GetChild<Text>("txt_title");
        for (int i = 0; i < _icons.Length; i++)
        {
            _icons[i] = this.GetChild<Image>("icon" + (i + 1));
        }

        _fx = this.GetChild<Image>("fx");

        RectTransform rt = this.GetChild<RectTransform>("slot_old_price");
        if (rt != null)
        {
            _saleSlot = rt.gameObject;
        }

        rt = this.GetChild<RectTransform>("slot_price");
        if (rt != null)
        {
            _slot = rt.gameObject;
        }

        _price = this.GetChild<Text>("txt_price");
        _salePrice = this.GetChild<Text>("txt_price_old");

        rt = this.GetChild<RectTransform>("slot_old");
        if (rt != null)
        {
            _saleSlotCount = rt.gameObject;
        }

        rt = this.GetChild<RectTransform>("slot");
        if (rt != null)
        {
            _slotCount = rt.gameObject;
        }

        _count = this.GetChild<Text>("txt_count");
        _saleCount = this.GetChild<Text>("txt_count_old");

        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            btn.onClick.AddListener(OnClick);
        }
    }

    private void OnClick()
    {
        // While the tutorial limits touches to a list of names, clicks on any other item are
        // ignored. An allowed click also reports the touch to the tutorial, after OnBuy has run.
        if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name))
        {
            return;
        }

        OnBuy(this);

        if (ScreenManager.ValidTouch != null)
        {
            Tutorial.Instance.OnValidTouchTouched(name);
        }
    }

    public void Setup(DbResource item)
    {
        Item = item;
        Pers = null;
        _title.text = Lang.Get(Item.Name);

        for (int i = 0; i < _icons.Length; i++)
        {
            if (_icons[i] != null)
            {
                // A resource shows all three icons with its sprite.
                _icons[i].enabled = true;
                _icons[i].sprite = ResStorage.GetSprite(Item.Icon);
            }
        }

        _fx.color = Helper.ColorFromInt(Item.FonFxColor);

        if (_saleSlotCount != null)
        {
            _saleSlotCount.SetActive(false);
        }

        if (_saleSlot != null)
        {
            _saleSlot.SetActive(false);
        }
    }

    public void Setup(DbPers pers)
    {
        Pers = pers;
        Item = null;
        _title.text = Lang.Get(Pers.Name);

        for (int i = 0; i < _icons.Length; i++)
        {
            if (_icons[i] != null)
            {
                // A personage shows only the third icon, because i > 1 holds for index 2 alone.
                _icons[i].enabled = i > 1;
                _icons[i].sprite = ResStorage.GetSprite(Pers.Icon);
            }
        }

        _fx.color = Helper.ColorFromInt(Pers.FonFxColor);

        if (_saleSlotCount != null)
        {
            _saleSlotCount.SetActive(false);
        }

        if (_saleSlot != null)
        {
            _saleSlot.SetActive(false);
        }
    }

    /// <summary>
    /// A pack of count for price. baseCount and basePrice are the first pack's: a pack that gives
    /// more for its price shows the count the first pack's rate would give as the old count. An
    /// empty name keeps the resource's title.
    /// </summary>
    public void Setup(DbResource item, int count, int price, int baseCount, int basePrice, string name)
    {
        Setup(item);
        if (!string.IsNullOrEmpty(name))
        {
            _title.text = Lang.Get(name);
        }
        SetCount(count);
        SetPrice(price);

        // A base of 0 (the tutorial's item) has nothing to compare with.
        if (baseCount > 0 && basePrice > 0 && _saleSlotCount != null && _saleCount != null)
        {
            // This is the count the pack's price buys at the first pack's rate, using integer
            // division. With a base of 100 for 10 and a pack of 550 for 50, old = 50 × 100 / 10 =
            // 500, and since 550 > 500 the old count 500 is shown.
            int old = price * baseCount / basePrice;
            _saleSlotCount.SetActive(count > old);
            _saleCount.text = old.ToString();
        }
    }

    /// <summary>
    /// A magic shop item: a resource, or a chest shown by its drop table. Once bought up to its
    /// limit, "Bought" stands in place of the price.
    /// </summary>
    public void Setup(bool bought, DbMagicShopItem item)
    {
        if (!string.IsNullOrEmpty(item.Resource))
        {
            Setup(DataStorage.GetResource(item.Resource));
        }
        else
        {
            // A chest item fills the icons and effect color from its drop table, and both Item and
            // Pers stay null.
            DbDropTable chest = DataStorage.GetDropTable(item.Chest);
            Item = null;
            Pers = null;
            for (int i = 0; i < _icons.Length; i++)
            {
                if (_icons[i] != null)
                {
                    _icons[i].enabled = true;
                    _icons[i].sprite = ResStorage.GetSprite(chest.Icon);
                }
            }
            _fx.color = Helper.ColorFromInt(chest.FonFxColor);
            if (_saleSlotCount != null)
            {
                _saleSlotCount.SetActive(false);
            }
            if (_saleSlot != null)
            {
                _saleSlot.SetActive(false);
            }
        }

        _title.text = Lang.Get(item.Name);
        SetCount(item.Count);
        // The price is in crystals. When bought, localized text replaces the number, so the price
        // text is no longer numeric.
        _price.text = bought ? Lang.Get("txt_bought") : item.CrystalPrice.ToString();
    }

    public void SetCount(int val)
    {
        _count.text = val.ToString();
    }
    public int GetCount()
    {
        // Reads back whatever SetCount or a Setup last wrote; no count is stored apart from the
        // text.
        return Helper.Parse(_count.text);
    }

    public void SetPrice(int val)
    {
        _price.text = val.ToString();
    }
    public int GetPrice()
    {
        return Helper.Parse(_price.text);
    }

    public DbResource Item { get; private set; }

    public DbPers Pers { get; private set; }
}
