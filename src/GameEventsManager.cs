/*
 * Keeps one shared instance's list of sale events and answers lookups for store items and
 * resources. Load sends a fetch command and schedules a reload one hour later, which Update
 * triggers once the timestamp passes. Fetched events arrive through AddEvent, which drops non-sale
 * and duplicate events, numbers each by list position and starts loading its picture. The
 * type-based lookups and GetNearest skip events whose IsValid is false.
 */
using System.Collections.Generic;
using UnityEngine;

internal class GameEventsManager : ExtMonoBeh
{
	/// <summary>
	/// Zero means no reload is scheduled, so Update does nothing until Load has run once.
	/// </summary>
	private uint _reloadTimer;

	private readonly List<DbEvent> _events = new List<DbEvent>();

	public static GameEventsManager Instance
	{
		get;
		private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A second instance removes only this component, not its GameObject.
			Object.DestroyImmediate(this);
		}
	}

	public void Load()
	{
		new GetEventCmd().DoIt();
		_reloadTimer = Helper.TimeStamp + 3600;
	}

	public void AddEvent(DbEvent evnt)
	{
		if (evnt.Type != GameEventType.Sale)
		{
			return;
		}
		for (int i = 0; i < _events.Count; i++)
		{
			if (_events[i].IsSame(evnt))
			{
				return;
			}
		}
		// Uid equals the event's list index at insertion time.
		evnt.Uid = _events.Count;
		_events.Add(evnt);
		StartCoroutine(evnt.LoadPictureEnumerator());
	}

	public bool HaveEvents()
	{
		for (int num = _events.Count - 1; num >= 0; num--)
		{
			if (_events[num].IsValid)
			{
				return true;
			}
		}
		return false;
	}

	public IList<DbEvent> GetEvents()
	{
		return _events;
	}

	public DbEvent GetEvent(int idx)
	{
		return _events[idx];
	}

	public DbEvent GetEvent(GameEventType type, string res)
	{
		for (int i = 0; i < _events.Count; i++)
		{
			if (_events[i].Type != type || !_events[i].IsValid)
			{
				continue;
			}
			switch (_events[i].Item)
			{
			case Things.PersParts:
				break;
			case Things.FireDragonPart:
				if (res == "fire_dragon_part")
				{
					return _events[i];
				}
				break;
			case Things.SnowflakePart:
				if (res == "snowflake_part")
				{
					return _events[i];
				}
				break;
			case Things.ChroomPart:
				if (res == "chroom_part")
				{
					return _events[i];
				}
				break;
			}
		}
		// Second pass: an event for PersParts matches any of the three part resources, but only
		// when no event for that specific part matched above.
		for (int j = 0; j < _events.Count; j++)
		{
			if (_events[j].Type == type && _events[j].IsValid && _events[j].Item == Things.PersParts)
			{
				if (res == "fire_dragon_part")
				{
					return _events[j];
				}
				if (res == "snowflake_part")
				{
					return _events[j];
				}
				if (res == "chroom_part")
				{
					return _events[j];
				}
			}
		}
		return null;
	}

	public DbEvent GetEvent(GameEventType type, DbSkuItem skuItem)
	{
		for (int i = 0; i < _events.Count; i++)
		{
			if (_events[i].Type == type && _events[i].IsValid)
			{
				switch (_events[i].Item)
				{
				case Things.Crystals:
					if (skuItem.Resource == "money_crystals")
					{
						return _events[i];
					}
					break;
				case Things.ManaPotions:
					if (skuItem.Resource == "mana_potion")
					{
						return _events[i];
					}
					break;
				case Things.Hearts:
					if (skuItem.Resource == "unlim_hearts")
					{
						return _events[i];
					}
					break;
				}
			}
		}
		return null;
	}

	public DbEvent GetNearest()
	{
		DbEvent dbEvent = null;
		for (int i = 0; i < _events.Count; i++)
		{
			// Keeps the valid event with the smallest EndTime; on a tie, the earlier one stays.
			if (_events[i].IsValid && (dbEvent == null || dbEvent.EndTime > _events[i].EndTime))
			{
				dbEvent = _events[i];
			}
		}
		return dbEvent;
	}

	private void Update()
	{
		if (_reloadTimer != 0 && _reloadTimer < Helper.TimeStamp)
		{
			Load();
		}
	}
}
