/*
 * Game events such as sales, read from server JSON by Load, with a localized title and description
 * and an icon downloaded separately. An event counts as live only once LoadPictureEnumerator has
 * made its sprite and only before EndTime, and debug events never show in publish builds. IsSame
 * and GetSignature compare or identify events by their timing and type fields.
 */
using System;
using System.Collections;
using UnityEngine;
using utils;

// マスタから取得するイベント用のデータ構造

[Serializable]
internal class DbEvent
{
    public int Uid;
    public GameEventType Type;

    public long StartTime;
    public long EndTime;
    public int Period;

    /// <summary>
    /// Created up front so Load can fill them without null checks.
    /// </summary>
    public DbLocalized Title = new DbLocalized();
    public DbLocalized Desc = new DbLocalized();
    public string IconUrl;

    // イベントに紐づく情報
    public int Discount;
    public Things Item;
    public bool Debug;

    [NonSerialized]
    public Sprite Icon;
    private static bool _iconLoading;

    public void Load(JSONNode data)
    {
        Type = data.GetEnum<GameEventType>("game_event_type", GameEventType.None);
        // A type of None, which is also the default when the key is absent, stops here and leaves
        // the other fields as they were.
        if (Type == GameEventType.None) return;
        StartTime = data.GetLong("start_time", 0L);
        EndTime = data.GetLong("end_time", 0L);
        Period = data.GetInt("period", 0);
        IconUrl = data.GetKey("icon_url", string.Empty);
        Discount = data.GetInt("discount", 0);
        Item = data.GetEnum("item", Things.None);
        Title.Load(data["title"]);
        Desc.Load(data["desc"]);
        Debug = data.GetBool("debug", false);
    }

    // イベントが、死んでいるか生きているかを確認する.
    public bool IsValid
    {
        get
        {
            if (Debug && LoaderContext.IsPublishBuild) return false;

            return Icon != null && EndTime > Helper.TimeStamp;
        }
    }

    public bool IsSame(DbEvent evnt)
    {
        if (StartTime == evnt.StartTime && EndTime == evnt.EndTime && Period == evnt.Period && Discount == evnt.Discount)
        {
            //ресурсы не проверяем
            if (Type != evnt.Type) return false;
            if (Item != evnt.Item)  return false;
            return true;
        }
        return false;
    }

    public IEnumerator LoadPictureEnumerator()
    {
        // The flag is static, so icon downloads run one at a time across all events; the others
        // wait frame by frame.
        while (_iconLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        _iconLoading = true;
        if (!string.IsNullOrEmpty(IconUrl))
        {
            Helper.Log("Load event icon from: " + IconUrl);
            var www = new WWW(IconUrl);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.texture != null)
            {
                var tmpIcon = www.texture;
                if (tmpIcon != null)
                {
                    Icon = Sprite.Create(tmpIcon, new Rect(0, 0, tmpIcon.width, tmpIcon.height), new Vector2(0.5f, 0.5f));
                    Helper.Log("Succes load icon from: " + IconUrl);
                }
            }
            else
            {
                Helper.LogError("Can not load event icon from: [" + IconUrl + "]");
            }
        }

        _iconLoading = false;
    }

    private string _signature;

    public string GetSignature()
    {
        if (string.IsNullOrEmpty(_signature))
        {
            // Built once and cached, so later changes to these fields don't change it; type Sale,
            // start 100, end 200 and item None hash the string Sale100200None.
            _signature = Helper.Md5Sum(Type + StartTime.ToString() + EndTime + Item);
        }
        return _signature;
    }
}
