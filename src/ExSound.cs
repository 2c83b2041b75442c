/*
 * Keeps this object's AudioSource muted while AudioManager reports sound off, checking on awake
 * and then every frame.
 */
using UnityEngine;

class ExSound : ExtMonoBeh {

	private AudioSource _audio;

	protected override void OnAwake() {
		base.OnAwake();
		_audio = GetComponent<AudioSource>();
		Update();
	}

	private void Update() {
		if (_audio.mute == AudioManager.Instance.IsSoundOn()) {
			_audio.mute = !AudioManager.Instance.IsSoundOn();
		}
	}

}
