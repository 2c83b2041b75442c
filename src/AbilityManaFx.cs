/*
 * Timed effect: Run shows it, plays a character sound and restarts the timer that IsLife compares
 * with the duration.
 */
using UnityEngine;

class AbilityManaFx : ExtMonoBeh
{
	[SerializeField]
	float _lifeDuration;
	[SerializeField]
	AudioClip[] _clips;

	float _lifeTimer;

	public void Run ()
	{
		Visible = true;
		_lifeTimer = 0;
		// Character ids start at one, and an id beyond the clip array plays no sound.
		if (GameData.Pers.Id - 1 < _clips.Length)
		{
			AudioManager.Instance.PlaySound(_clips[GameData.Pers.Id - 1], false, 0f, 3);
		}
	}

	public bool IsLife
	{
		get { return _lifeTimer < _lifeDuration; }
	}

	void Update()
	{
		_lifeTimer += Time.deltaTime;
	}
}
