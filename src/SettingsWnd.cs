/*
 * Settings window for language display, sound, music, social login and purchase restore. Sound and
 * music toggles write into the options at once, while closing saves. Refresh redraws everything
 * from the stored options and the login state. The base handler runs for every button after the
 * branch specific to it.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class SettingsWnd : GuiScreen
{
	private Text _lang;

	private Image _flag;

	private ExToggle _sound;

	private ExToggle _music;

	private Button _fbLogin;

	private Button _fbLogout;

	private Button _btnRestore;

	protected override void OnLoad()
	{
		base.OnLoad();
		_lang = GetChild<Text>("txt_lang");
		_flag = GetChild<Image>("ico_flag");
		_sound = GetChild<ExToggle>("btn_sound");
		_sound.OnChange += delegate(ExToggle x)
		{
			DataStorage.Options.Sound = x.IsOn;
		};
		_music = GetChild<ExToggle>("btn_music");
		_music.OnChange += delegate(ExToggle x)
		{
			DataStorage.Options.Music = x.IsOn;
			AudioManager.Instance.PlayMusic();
		};
		_fbLogin = GetChild<Button>("btn_fb_login");
		_fbLogout = GetChild<Button>("btn_fb_logout");
		_btnRestore = GetChild<Button>("btn_restore purchases");
	}

	protected override void OnShow()
	{
		base.OnShow();
		Refresh();
		// The restore purchases button is shown only on iPhone and macOS players.
		_btnRestore.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer ||
		                                 Application.platform == RuntimePlatform.OSXPlayer);
	}

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "bkg_close" || btn == "btn_close")
        {
            Saver.DoSave();
        }
        else if (btn == "btn_fb_login")
        {
            FB.LogInWithReadPermissions(null, OnFacebookLogin);
        }
        else if (btn == "btn_fb_logout")
        {
            FB.LogOut();
            // Clears the stored social id on logout, then saves and redraws.
            DataStorage.Player.Vid = string.Empty;
            Saver.DoSave();
            Refresh();
        }
        base.OnBtnClick(btn, action);
    }

    private void OnFacebookLogin(ILoginResult result)
	{
		// No callback is passed here, so only the Refresh that follows redraws the login buttons.
		FacebookData.OnLogin(result, null);
		Refresh();
	}

	public void Refresh()
	{
		_lang.text = Lang.Get(DataStorage.Options.CurLang.ToString());
		// Flag sprites are looked up by language name under "Flag/".
		_flag.sprite = ResStorage.GetSprite("Flag/" + DataStorage.Options.CurLang);
		_sound.IsOn = DataStorage.Options.Sound;
		_music.IsOn = DataStorage.Options.Music;
		_fbLogin.gameObject.SetActive(!FB.IsLoggedIn);
		// Reads the login button's state just set above, so the two buttons always show opposite
		// states. This line must stay after the login line.
		_fbLogout.gameObject.SetActive(!_fbLogin.gameObject.activeSelf);
	}
}
