/*
 * Shows the current character's icon and plays the clip for the current ability, then marks that
 * character's ability tutorial as seen, saving only the first time.
 */
using UnityEngine;
using UnityEngine.UI;

class HelperAbilityTutor : GuiScreen
{
	Image _helper;
	NodeStorage _show;

	protected override void OnLoad()
	{
		base.OnLoad();

		_helper = GetChild<Image>("helper_icon");
		_show = GetChild<NodeStorage>("showPlace");
	}

	protected override void OnShow()
	{
		base.OnShow();
		var persData = GameData.Pers;
		// Ability positions count from one, so the second ability plays the clip named after the
		// stage object plus "_2"; if no such clip exists, the animation stops.
		var curAbility = persData.Ability.IndexOf(GameData.Ability) + 1;
		_helper.sprite = ResStorage.GetSprite(persData.Icon);
		var stage = _show.ShowNode(persData.Id - 1);
		if (stage != null)
		{
			var anims = stage.GetComponent<Animation>();
			var animName = anims.name + "_" + curAbility;
			if (anims[animName] != null)
				anims.Play(anims.name + "_" + curAbility);
			else
				anims.Stop();
		}
		if (!DataStorage.Player.IsPersAbilityShowed(persData))
		{
			DataStorage.Player.MarkPersAbilityShowed(persData);
			Saver.DoSave();
		}
	}
}
