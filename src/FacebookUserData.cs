using System.Collections;
using UnityEngine;
using utils;

/// <summary>
/// Класс, содержащий информацию о пользователе FB
/// </summary>
internal class FacebookUserData
{
	/// <summary>
	/// Уникальный идентификатор профиля пользователя 
	/// </summary>
	public string Vid;
	
	/// <summary>
	/// Имя пользователя 
	/// </summary>
	public string Name;

	/// <summary>
	/// Спрайт аватарки пользователя
	/// </summary>
	public Sprite Avatar;

	/// <summary>
	/// Друг ли пользователь
	/// </summary>
	public bool IsFriend;
	
	/// <summary>
	/// Прогресс пользователя
	/// </summary>
	public int Progress;
	
	/// <summary>
	/// Загружен ли пользователь с FB или с игрового сервера
	/// </summary>
	public bool IsActive;

	/// <summary>
	/// Ссылка на аватарку пользователя 
	/// </summary>
	private string _photoUrl;

	/// <summary>
	/// Колбэк пользователь загружен
	/// </summary>
	private UnityEngine.Events.UnityAction<FacebookUserData> _onComplete;
	
	/// <summary>
	/// Загружается ли аватар
	/// </summary>
	private static bool _avatarLoading;

	public FacebookUserData(string vid, UnityEngine.Events.UnityAction<FacebookUserData> onComplete)
	{
		Vid = vid;
		Update(onComplete);

		IsActive = false;
	}

	/// <summary>
	/// Запустить обновление пользователя
	/// </summary>
	public void Update(UnityEngine.Events.UnityAction<FacebookUserData> onComplete)
	{
		_onComplete = onComplete;
		
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			IsActive = true;
			Facebook.Unity.FB.API("/" + Vid +
                 "?fields=first_name",
                 Facebook.Unity.HttpMethod.GET,
                 OnUserInfo);
		}
	}

	/// <summary>
	/// Пришла информация о пользователе
	/// </summary>
	private void OnUserInfo(Facebook.Unity.IGraphResult result)
	{
		Helper.Log(result.RawResult);
		JSONNode node = JSON.Parse(result.RawResult);
		Update(node);
	}

	/// <summary>
	/// Загрузка картинки из сети
	/// </summary>
	/// <param name="url">Ссылка</param>
	private IEnumerator LoadPictureEnumerator(string url)
	{
		// The flag is static, so avatars of all users download one at a time across instances.
		while (_avatarLoading)
		{
			yield return new WaitForEndOfFrame();
		}

		_avatarLoading = true;
		
		if (!string.IsNullOrEmpty(url))
		{
			// Backslashes are stripped from the URL before it is requested.
			url = Helper.RemoveAll(url, '\\');

			Helper.Log(url);
			WWW www = new WWW(url);
			yield return www;
			Texture2D texture = www.texture;
			// A failed download leaves the previous Avatar unchanged but still runs the callback.
			if (texture != null)
			{
				Avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
		}
		_avatarLoading = false;
		if (_onComplete != null)
		{
			_onComplete(this);
		}
	}

	/// <summary>
	/// Загрузка списка ID друзей пользователя
	/// </summary>
	public void LoadFriendsList()
	{
		Facebook.Unity.FB.API("/" + Vid + "/friends?fields=installed",
			Facebook.Unity.HttpMethod.GET,
			OnFriendsList);
	}

	/// <summary>
	/// Пришел список друзей
	/// </summary>
	private void OnFriendsList(Facebook.Unity.IGraphResult result)
	{
		Helper.Log("OnFriendsList:" + result.RawResult);
		JSONNode node = JSON.Parse(result.RawResult);
		JSONArray array = node.GetArray("data");
		for (int i = 0; i < array.Count; i++)
		{
			string id = array[i].GetKey("id", string.Empty);
			// Every friend is added as a user and marked as friend; each callback saves again.
			FacebookData.LoadUserInfo(id, (user) =>
			{
				user.IsFriend = true;
				Saver.DoSave();
			});
		}
		
		GetUsersCmd cmd = new GetUsersCmd();
		cmd.DoIt();
	}

	/// <summary>
	/// Пришла информация о картинке
	/// </summary>
	private void OnAvatarLoad(Facebook.Unity.IGraphResult result)
	{
		if (result.Error == null)
		{
            //Получили ссылку на фотографию соц. сети                
			JSONNode photoJson = JSON.Parse(result.RawResult)["data"];
			if (photoJson["url"] != null)
			{
				_photoUrl = photoJson["url"].Value;
                DataLoader.Instance.StartCoroutine(LoadPictureEnumerator(_photoUrl));
			}
		}
		
		// The callback fires here before the picture arrives and again when LoadPictureEnumerator
		// finishes, so it may run twice.
		if (_onComplete != null)
		{
			_onComplete(this);
		}
	}
	
	/// <summary>
	/// Обработка ответа о профиле
	/// </summary>
	private void Update(JSONNode data)
	{
		if (data == null)
		{
			return;
		}

		// A reply without "id" is treated as failed: the name is left unset and the callback fires
		// without requesting a picture.
		if (data["id"] != null)
		{
			//Сохраняем имя
			Name = data.GetKey("first_name", string.Empty);

			//Получили ссылку на фотографию соц. сети
			Facebook.Unity.FB.API("/" + Vid +
                 "/picture?g&width=128&height=128&redirect=false",
                 Facebook.Unity.HttpMethod.GET, OnAvatarLoad);
		}
		else if (_onComplete != null)
		{
			_onComplete(this);
		}
	}

	/// <summary>
	/// Установить данные полученные с сервера
	/// </summary>
	public void SetupFromServer(string name)
	{
		if(!string.IsNullOrEmpty(name))
		{
			Name = name;
            // Only the logged-in player's own entry copies its server name into the player data.
            if (!string.IsNullOrEmpty(Vid) && Vid == DataStorage.Player.Vid)
            {
                DataStorage.Player.SetName(name);
            }
		}

		IsActive = true;
	}
}
