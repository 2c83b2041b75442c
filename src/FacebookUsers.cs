using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс, содержащий список пользователей игры
/// </summary>
internal class FacebookUsers : IWantSave
{
	/// <summary>
	/// Список пользователей 
	/// </summary>
	private readonly List<FacebookUserData> _users = new List<FacebookUserData>();

	public FacebookUsers()
	{
		WanterName = "fbusers";
	}

	public override void Load(utils.JSONNode data)
	{
		utils.JSONArray users = data.GetArray("users");
		for (int i = 0; i < users.Count; i++)
		{
			// Users restored from a save start inactive with no callback; they are refreshed from
			// Facebook only when already logged in.
			FacebookUserData user = new FacebookUserData(users[i].GetKey("vid", string.Empty), null);
			user.Name = users[i].GetKey("name", string.Empty);
			user.Progress = users[i].GetInt("progress", 0);
			
			_users.Add(user);

			if (Facebook.Unity.FB.IsLoggedIn)
			{
				user.Update(null);
			}
		}
	}

	public override void Save(utils.JSONNode data)
	{
		utils.JSONArray array = new utils.JSONArray();
		for (int i = 0; i < _users.Count; i++)
		{
			utils.JSONClass userData = new utils.JSONClass();
			userData.Add("name", _users[i].Name);
			userData.Add("progress", _users[i].Progress);
			userData.Add("vid", _users[i].Vid);
			
			array.Add(userData);
		}
		
		data.Add("users", array);
	}

	/// <summary>
	/// Добавить пользователя в список
	/// </summary>
	public void Add(FacebookUserData user)
	{
		_users.Add(user);
	}

	/// <summary>
	/// Получить информацию о пользователе по его ID
	/// </summary>
	public FacebookUserData GetUserInfo(string vid)
	{
		for (int i = 0; i < _users.Count; i++)
		{
			if (_users[i].Vid == vid)
			{
				return _users[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Получить список пользователей
	/// </summary>
	public IList<FacebookUserData> GetUsers()
	{
		return _users;
	}

	/// <summary>
	/// Отсортировать по прогрессу
	/// </summary>
	public void DoSort()
	{
		// Sorts by descending progress; subtraction is used as the comparison and relies on
		// progress values staying small.
		_users.Sort((x, y) => y.Progress - x.Progress);
	}
}
