/*
 * Sets up a lazily created ad singleton whose public banner, interstitial and video calls return
 * without doing anything. State lives on the one instance reached through Instance. IsVadLoaded
 * and TurnOff touch that state only if the instance already exists. GainVideoReward delivers a
 * rewarded video by starting a coroutine that calls the stored reward action after a short delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;


class AdsManager : ExtMonoBeh {

	static AdsManager _instance;
	bool _isVadLoaded;
    UnityAction _onGainVideoReward;
	string _videoRewardId;
	
    /// <summary>
    /// The first access builds a GameObject that survives scene loads, then runs Init before
    /// returning it.
    /// </summary>
    public static AdsManager Instance {
		get {
			if (_instance == null) {
				GameObject newBackend = new GameObject("AdsManager");
				DontDestroyOnLoad(newBackend);

				_instance = newBackend.AddComponent<AdsManager>();
				_instance.Init(); // force init
			}
			return _instance;
		}
	}

	void Init() {

        string bannerId = "unused";
        string interId = "unused";
        string videoId = "unused";
        _videoRewardId = "unused";
        string gameid = "YOUR_GAME_ID";
		
		// noop
    }

	void Request() {
        // noop
    }

	void RequestInter() {
        // noop
	}

    /// <summary>
    /// Clears the ready flag before a 3.5-second wait.
    /// </summary>
    IEnumerator AsyncRequestVideo() {
        _isVadLoaded = false;
        yield return new WaitForSeconds(3.5f);
    }
    /// <summary>
    /// Waits half a second, then calls the reward action only if one is set.
    /// </summary>
    IEnumerator AsyncVideoReward() {
        yield return new WaitForSeconds(0.5f);

        if (_onGainVideoReward != null) {
            _onGainVideoReward();
        }
    }

	void RequestVideo() {
		_isVadLoaded = false;
        // noop
    }

	void GainVideoReward() {
		StartCoroutine(AsyncVideoReward());
	}

	/// <summary>
	/// Whether a rewarded video is ready. Reads the field rather than Instance, so asking creates
	/// nothing.
	/// </summary>
	public static bool IsVadLoaded {
		get { return _instance != null && _instance._isVadLoaded; }
	}

	public static void ShowBanner() {
        // noop
        return;
	}

    public static void HideBanner() {
        // noop
        return;
		
	}

	public static void ShowInter() {
        // noop
        return;
    }

	public static void ShowVideo(UnityAction onGainVideoReward) {
        // noop
        return;
	}

	/// <summary>
	/// Never creates the instance; if it exists, clears the flag so IsVadLoaded reports false.
	/// </summary>
	public static void TurnOff() {
		if (_instance != null) {
            HideBanner();
            _instance._isVadLoaded = false;
		}
	}
}
