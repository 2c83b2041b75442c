using System;
using System.Collections.Generic;
using utils;
using System.Linq;
using Facebook.Unity;

/// <summary>
/// Класс для работы с Facebook
/// </summary>
internal static class FacebookData
{
	/// <summary>
	/// Список пользователей 
	/// </summary>
	private static readonly FacebookUsers Users = new FacebookUsers();

	/// <summary>
	/// Старт работы с FB
	/// </summary>
	public static void Startup()
	{
		// Users are registered with the saver before init so the stored friend list is loaded
		// before any Facebook reply adds to it.
		Saver.Instance.AddWanter(Users);

		Facebook.Unity.FB.Init(OnFacebookInitComplete,
		                       null,
							   null);
	}

	/// <summary>
	/// Инициализация Facebook
	/// </summary>
	private static void OnFacebookInitComplete()
	{
		string message = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
		Helper.Log(message);
		if (AccessToken.CurrentAccessToken != null)
		{
			Helper.Log(AccessToken.CurrentAccessToken.ToString());
		}


		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			if (!UnityEngine.Application.isEditor)
			{
				FB.ActivateApp();
			}

			// Continue with Facebook SDK
			if (!string.IsNullOrEmpty(DataStorage.Player.Vid) && FB.IsLoggedIn)
			{
				FacebookData.LoadUserInfo(DataStorage.Player.Vid, x =>
				{
					DataStorage.Player.SetName(x.Name);
					Saver.DoSave();
					x.Progress = DataStorage.Player.Results.Count;
					SetUserCmd cmd = new SetUserCmd();
					cmd.DoIt();
					x.LoadFriendsList();
					Saver.DoSave();
				});
			}

			// A Facebook session with no stored player id is dropped, keeping the login tied to
			// the saved player.
			if (FB.IsLoggedIn && string.IsNullOrEmpty(DataStorage.Player.Vid))
			{
				FB.LogOut();
			}
		}
	}

	/// <summary>
	/// Приложение свернуто или закрыто
	/// </summary>
	/// <param name="pauseStatus"></param>
	public static void OnPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			return;
		}

		// Continue with Facebook SDK
		if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.PSP2 && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WebGLPlayer && Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.ActivateApp();
		}
	}

	/// <summary>
	/// Загрузить информацию о пользователе
	/// </summary>
	/// <param name="vid">Идентификатор</param>
	/// <param name="onComplete">Колбэк окончания загрузки</param>
	public static void LoadUserInfo(string vid,UnityEngine.Events.UnityAction<FacebookUserData> onComplete)
	{
		FacebookUserData user = GetUserInfo(vid);
		// A known user with a name answers from the list at once; one with an empty name is
		// fetched again; an unknown id is added and fetched.
		if (user == null)
		{
			user = new FacebookUserData(vid, onComplete);
			Users.Add(user);
		}
		else if (string.IsNullOrEmpty(user.Name))
		{
			user.Update(onComplete);
		}
		else if (onComplete != null)
		{
			onComplete(user);
		}
	}

	/// <summary>
	/// Получить информацию о пользователи по его идентификатору
	/// </summary>
	public static FacebookUserData GetUserInfo(string vid)
	{
		return Users.GetUserInfo(vid);
	}

	/// <summary>
	/// Получить пользователя с заданным прогрессом
	/// </summary>
	public static FacebookUserData GetUserWithProgress(int level)
	{
		// The player's own entry is skipped so only another user can be found at a given progress.
		return Users.GetUsers().FirstOrDefault(x => x.Progress == level && x.Vid != DataStorage.Player.Vid);
	}

	/// <summary>
	///  По возрастанию прогресса
	/// </summary>
	public static void DoSort()
	{
		Users.DoSort();
	}

	/// <summary>
	/// Получить список всех пользователей
	/// </summary>
	public static IList<FacebookUserData> GetUsers()
	{
		return Users.GetUsers();
	}


	/// <summary>
	/// Обработка ответа на запросы
	/// </summary>
	public static void OnLogin(ILoginResult result, UnityEngine.Events.UnityAction onLoadUserData = null)
	{
		if (result == null)
		{
			return;
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			Helper.Log("FBLogin error: " + result.Error);
		}
		else if (FB.IsLoggedIn)
		{

			// The player id is set before LoadUserInfo so the callback and the user list match the
			// logged-in account.
			DataStorage.Player.Vid = result.AccessToken.UserId;
			FacebookData.LoadUserInfo(DataStorage.Player.Vid, (x) =>
			{
				DataStorage.Player.SetName(x.Name);
				x.Progress = DataStorage.Player.Results.Count;
				x.LoadFriendsList();
				Saver.DoSave();
				SetUserCmd cmd = new SetUserCmd();
				cmd.DoIt();
				if (MenuContext.Book != null)
				{
					MenuContext.Book.UpdateMissionFriends();
				}

				if (onLoadUserData != null)
				{
					onLoadUserData.Invoke();
				}
			});
		}
	}
}
