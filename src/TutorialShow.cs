/*
 * Shows one named slide at a time through the static ShowSlide, activating only the slide whose
 * GameObject name matches. OK hides every slide and reports "btn_ok" to the tutorial.
 */
using UnityEngine;

class TutorialShow : ExtMonoBeh
{
    [SerializeField]
    GameObject[] _slides;

    void Awake()
    {
        _instance = this;
    }

    public void OnOkClick()
	{
		Show(string.Empty);
		Tutorial.Instance.OnValidTouchTouched("btn_ok");
	}

    void Show(string what)
    {
        if (_slides == null)
            return;
        for (int i = 0; i < _slides.Length; i++)
        {
            _slides[i].SetActive(_slides[i].name == what);
        }
        
    }

    static TutorialShow _instance;

    public static void ShowSlide(string what)
    {
        _instance.Show(what);
    }
}
