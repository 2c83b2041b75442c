/*
 * Switches between normal and low-detail object sets. Each instance follows the shared flag at
 * start, and once the flag is set or the minimum FPS drops below 25, it shows the low content and
 * sets the flag for every other instance.
 */
using UnityEngine;

class LowFpsContentSwitcher : ExtMonoBeh {

	public static bool UseLowContent;

	[SerializeField] private GameObject[] _lowFpsContent;
	[SerializeField] private GameObject[] _content;

	private bool _useLowContent;

	protected override void OnStart() {
		base.OnStart();
		Switch(UseLowContent);
		_useLowContent = UseLowContent;
	}

	private void Switch(bool useLow) {
		for (int i=0; i<_lowFpsContent.Length; i++) {
			_lowFpsContent[i].SetActive(useLow);
		}
		for (int i=0; i<_content.Length; i++) {
			_content[i].SetActive(!useLow);
		}		
	}

	private void Update() {
		// The switch is one-way, and nothing here restores the normal content.
		if (!_useLowContent && (UseLowContent || FpsData.MinFps < 25)) {
			_useLowContent = true;
			UseLowContent = true;
			Switch(true);
		}
	}

}
