/*
 * Profile window for the nickname and social login. Any button except login stores the edited
 * nickname, with an empty field saved as "player". The login button stays visible only while
 * logged out.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class ProfileWnd : GuiScreen
{
	private InputField _nickname;

	private ExtMonoBeh _btnFacebook;

    protected override void OnLoad()
	{
		base.OnLoad();
		_nickname = GetChild<InputField>("edit_nickname");
		_btnFacebook = GetChild<ExtMonoBeh>("btn_fb_login");
	}

	protected override void OnShow()
	{
		base.OnShow();
		Refresh();
	}

	private void Refresh()
	{
		_btnFacebook.Visible = !FB.IsLoggedIn;
		_nickname.text = string.IsNullOrEmpty(DataStorage.Player.Name) ? "player" : DataStorage.Player.Name;
	}

    protected override void OnBtnClick(string btn, ClickAction action)
	{
		if (btn == "btn_fb_login")
		{
			// Refresh is passed on as the login callback and is also run when this call completes.
			FB.LogInWithReadPermissions(null, OnFacebookLogin);
		}
		else
		{
			// Stored before the base class handles the button, so closing keeps the edit.
			DataStorage.Player.Name = string.IsNullOrEmpty(_nickname.text) ? "player" : _nickname.text;
			base.OnBtnClick(btn, action);
		}
	}

	private void OnFacebookLogin(ILoginResult result)
	{
		FacebookData.OnLogin(result, Refresh);
		Refresh();
	}
}
