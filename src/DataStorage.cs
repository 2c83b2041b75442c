using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс отвечает за загрузку основных параметров из json файлов
/// Находится настройка игрока, база магазина, настройка банка и ежедневных подарков
/// Тут же хранятся основные параметры из параметров и переменных игрока
/// </summary>
internal static class DataStorage
{
	/// <summary>
	/// Языки бука
	/// </summary>
	private static Lang _lang;

	/// <summary>
	/// Сейвер параметров сохраняемых по умолчанию
	/// </summary>
	private static Saver _saver;

	/// <summary>
	/// Настройки игроки
	/// </summary>
	public static Options Options;

	/// <summary>
	/// Параметры игрока
	/// </summary>
	private static Player _player;

	/// <summary>
	/// Основные константы для магазина
	/// </summary>
	public static DbConstants Contants;

	/// <summary>
	/// База магазина
	/// </summary>
	public static DbBank Bank;
	
	/// <summary>
	/// База ежедневных подарков
	/// </summary>
	public static DbDaily Daily;

	/// <summary>
	/// База магического магазина
	/// </summary>
	public static DbMagicShop MagicShop;

	/// <summary>
	/// Уровни страницы разработки по категориям; null, если таблицы нет
	/// </summary>
	public static DevLevels DevLevels;

	/// <summary>
	/// База наград и шагов миссий для группы сложности игрока; null, если таблицы нет
	/// </summary>
	public static DbMissions Missions { get; private set; }

	/// <summary>
	/// Базы загружены
	/// </summary>
	public static bool IsLoaded { get; private set; }

	public static System.Collections.IEnumerator Load()
	{
		// The short waits between tables spread parsing over several frames so the loading screen
		// keeps drawing.
		yield return new WaitForSeconds(0.1f);

		_lang = new Lang();
		_lang.Load();

		yield return new WaitForSeconds(0.1f);

		Contants = JsonUtility.FromJson<DbConstants>(ResStorage.GetText("Params/constants"));
		// Each table's signature is checked right after parsing and before any of its values are
		// used.
		Contants.CheckSignature();

		yield return new WaitForSeconds(0.1f);

		DbResources resources = JsonUtility.FromJson<DbResources>(ResStorage.GetText("Params/resources"));
		resources.CheckSignature();
		for (int i = 0; i < resources.Resources.Count; i++)
		{
			// Dictionary.Add throws on a repeated Id, so a table with duplicate ids stops the load
			// here.
			Resources.Add(resources.Resources[i].Id, resources.Resources[i]);
		}

		yield return new WaitForSeconds(0.1f);

		// Publish builds save options under a separate key from other builds, so the two never
		// share settings.
		_saver = new Saver(false, LoaderContext.IsPublishBuild ? "optionsp" : "options");
		Options = new Options();
		_saver.AddWanter(Options);


		AudioManager.Instance.SetOptions(Options);
		yield return new WaitForSeconds(0.1f);

		Daily = JsonUtility.FromJson<DbDaily>(ResStorage.GetText("Params/daily"));
		Daily.CheckSignature();
		for (int i = 0; i < Daily.Items.Count; i++)
		{
			// GetResource returns null for an unknown readable id, which makes the next line
			// throw; every daily item must name an existing resource.
			DbResource resource = GetResource(Daily.Items[i].Resource);
			Daily.Items[i].Reward = new DbResVal(resource.Id, Daily.Items[i].Count);
		}

		yield return new WaitForSeconds(0.1f);

		// The player is created after Options so both share the same saver, and JobAfterLoad runs
		// once the saved data has been applied.
		_player = new Player();
		_saver.AddWanter(_player);
		_player.Data.JobAfterLoad();

		yield return new WaitForSeconds(0.1f);


		// отправка стартового события старта игры
		AE_StartGame ae = new AE_StartGame();
		ae.Send();

		DbPersonages perses = JsonUtility.FromJson<DbPersonages>(ResStorage.GetText("Params/pers"));
		perses.CheckSignature();
		for (int i = 0; i < perses.Personages.Count; i++)
		{
			Personages.Add(perses.Personages[i].Id, perses.Personages[i]);
		}

		yield return new WaitForSeconds(0.1f);

		Bank = JsonUtility.FromJson<DbBank>(ResStorage.GetText("Params/bank"));
		Bank.CheckSignature();

		yield return new WaitForSeconds(0.1f);

		DbDropTables drops = JsonUtility.FromJson<DbDropTables>(ResStorage.GetText("Params/drop_tables"));
		drops.CheckSignature();
		for (int i = 0; i < drops.DropTables.Count; i++)
		{
			DbDropTable drop = drops.DropTables[i];
			DropTables.Add(drop.Id, drop);
			for (int n = 0; n < drop.Drop.Count; n++)
			{
				// Each drop entry's readable resource name is resolved to its numeric id once at
				// load; an unknown name throws here.
				drop.Drop[n].ResourceId = resources.Resources.Find((x) => x.ReadableId == drop.Drop[n].Resource).Id;
			}
		}

		yield return new WaitForSeconds(0.1f);

		MagicShop = JsonUtility.FromJson<DbMagicShop>(ResStorage.GetText("Params/magic_shop"));
		MagicShop.CheckSignature();

		ReloadMissions();

		yield return new WaitForSeconds(0.1f);

		// Set last, so IsLoaded means every table above is in place.
		IsLoaded = true;
	}

	/// <summary>
	/// Параметры игрока
	/// </summary>
	public static DbPlayer Player
	{
		get
		{
			return _player.Data;
		}
	}

		/// <summary>
	/// База классовых представителей
	/// </summary>
	public static Dictionary<int, DbPers> Personages = new Dictionary<int, DbPers>();
	
	/// <summary>
	/// База ресурсов
	/// </summary>
	public static Dictionary<int, DbResource> Resources = new Dictionary<int, DbResource>();

	/// <summary>
	/// База дроп таблиц(используется при открытии бандита)
	/// </summary>
	public static Dictionary<int, DbDropTable> DropTables = new Dictionary<int, DbDropTable>();

	/// <summary>
	/// Получить требуемую базу ресурсов
	/// </summary>
	public static DbResource GetResource(string id)
	{
		// This is a linear scan by readable id; the dictionary key is the numeric id.
		foreach (var resource in Resources)
		{
			if (resource.Value.ReadableId == id)
			{
				return resource.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Получить требуемую дроп таблицу
	/// </summary>
	public static DbDropTable GetDropTable(string id)
	{
		foreach (var table in DropTables)
		{
			if (table.Value.ReadableId == id)
			{
				return table.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Классовый представитель, чьи билеты (части) имеют этот id ресурса; null, если такого нет
	/// </summary>
	public static DbPers GetPersByTicket(int resId)
	{
		foreach (var pers in Personages.Values)
		{
			if (pers.PartId == resId || pers.Ability.Exists((x) => x.TicketId == resId))
			{
				return pers;
			}
		}
		return null;
	}

	/// <summary>
	/// Перечитывает базу миссий: у каждой группы сложности (AB_Difficulty) своя таблица
	/// Params/missions_N, без неё берётся общая Params/missions
	/// </summary>
	public static void ReloadMissions()
	{
		string text = ResStorage.GetText("Params/missions_" + Player.AB_Difficulty) ?? ResStorage.GetText("Params/missions");
		Missions = JsonUtility.FromJson<DbMissions>(text);
	}

	/// <summary>
	/// Товар в магазине по внутреннему идентификатору
	/// </summary>
	public static DbSkuItem GetSkuItem(string sku)
	{
		foreach (DbSkuItem skuItem in Bank.Items)
		{
			if (skuItem.Sku == sku)
			{
				return skuItem;
			}
		}

		return null;
	}
}
