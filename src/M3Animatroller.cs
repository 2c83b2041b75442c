/*
 * Drives a legacy Animation component from a table of typed clips, picking one clip at random
 * among those with the requested type. Play and the enable hook start clips through PlayClip.
 * Clips other than idle, spawn or destroy queue a random idle clip to follow, held in _waiting so
 * later calls can skip or cancel it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

internal class M3Animatroller : ExtMonoBeh {
	// vars
	[SerializeField] private M3AnimData[] _datas;
	[SpaceAttribute(5)]
	[SerializeField] private new Animation _anims;
	/// <summary>
	/// Clip queued to play after a delay; clearing it cancels that pending play.
	/// </summary>
	private M3AnimData _waiting;

	// inst
	private readonly List<M3AnimData> _rnd = new List<M3AnimData>(5);

	// engine
	private void Awake() {
		// Clips must be legacy to play through Animation; the default clip and autoplay are
		// cleared so nothing plays until Play picks a clip, and the first idle starts after a
		// random delay.
		if (_anims != null) {
			for (var i = 0; i < _datas.Length; i++) {
				if (_datas[i].Clip != null) {
					_datas[i].Clip.legacy = true;
					_anims.AddClip(_datas[i].Clip, _datas[i].Clip.name);
				}
			}
			_anims.clip = null;
			_anims.playAutomatically = false;
			Play(M3AnimType.Idle, true);
		}
	}

	private void OnEnable() {
		var data = Get(M3AnimType.Spawn);
		if (data != null) {
			PlayClip(data);
		} else {
			Play(M3AnimType.Idle);
		}
	}

	private void OnDisable() {
		_waiting = null;
	}

	// inst
	private M3AnimData Get(M3AnimType type) {
		var res = (M3AnimData)null;
		_rnd.Clear();
		for (var i = 0; i < _datas.Length; i++) {
			if (_datas[i].Type == type) {
				_rnd.Add(_datas[i]);
			}
		}
		if (_rnd.Count > 0) {
			// Null when no entry has the type.
			res = _rnd[Random.Range(0, _rnd.Count)];
		}
		return res;
	}

	private float PlayClip(M3AnimData data) {
		if (_anims == null) {
			return 0.0f;
		}
		// Asking for the clip that is already playing does nothing and reports zero time.
		if (_anims.clip == data.Clip && _anims.isPlaying) {
			return 0.0f;
		}
		_anims.Stop();
		_anims.clip = data.Clip;
		_anims.playAutomatically = true;
		// With playAutomatically set, toggling the object's active state restarts the Animation on
		// the new clip.
		_anims.gameObject.SetActive(false);
		_anims.gameObject.SetActive(true);
		if (data.Type == M3AnimType.Idle || data.Type == M3AnimType.Destroy || data.Type == M3AnimType.Spawn) {
			_waiting = null;
		} else {
			var next = Get(M3AnimType.Idle);
			if (next != null && next.Clip != null) {
				_waiting = next;
				new TweenWait(data.Clip.length, () => {
					if (_waiting != null) {
						PlayClip(_waiting);
					}
				}).DoAlive();
			}
		}
		return data.Clip.length;
	}

	public bool Have(M3AnimType type) {
		return Get(type) != null;
	}

	// api
	public float Play(M3AnimType type, bool randomDelay = false) {
		// A pending delayed play of the same type turns repeat requests into no-ops.
		if (_waiting != null && _waiting.Type == type) {
			return 0.0f;
		}
		var data = Get(type);
		if (data != null) {
			if (randomDelay) {
				_waiting = data;
				// A 1 s clip starts 0.1 to 1.1 s later, and the call reports that delay plus 1 s.
				var delay = Random.Range(0.1f, data.Clip.length + 0.1f);
				new TweenWait(delay, () => {
					PlayClip(data);
					_waiting = null;
				}).DoAlive();
				return delay + data.Clip.length;
			}
			return PlayClip(data);
		}
		return 0.0f;
	}
}
