/*
 * Scene controller for the challenge screen. If storage is not loaded, it reroutes through the
 * loader scene; otherwise it starts music, reports entry and loads the challenge page.
 */
using UnityEngine;

internal class ChallengeContext : ScreenManager
{
	public static int ChallengeIdx;

	[Space(10f)]
	[SerializeField]
	private ChallengeView _challenge;

	private AudioSource _music;

	protected override void OnAwake()
	{
		base.OnAwake();
		if (!DataStorage.IsLoaded)
		{
			LoaderContext.SwitchScene(base.gameObject.scene.name);
			return;
		}
		_music = this.GetChild<AudioSource>("music");
		AudioManager.Instance.SetMusic(_music);
		new AE_EnterChallenge().Send();
		StartCoroutine(_challenge.LoadPage());
	}

	private void Update()
	{
		DataStorage.Player.PlayTime += Time.deltaTime;
		// Escape is ignored while the screen named load_bundle is current.
		if (Input.GetKeyUp(KeyCode.Escape) && CurScreen.name != "load_bundle")
		{
			if (CurScreen.IsBase)
			{
				YManager.AppTryExit();
			}
			else
			{
				MoveScreenBack(string.Empty);
			}
		}
	}
}
