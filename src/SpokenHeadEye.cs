/*
 * Blinks a head by toggling a closed-eye object. The first toggle comes after 0.5 to 1.5 s. After
 * that, each closed phase lasts 0.5 to 1 times _blinkDuration and each open phase 0.5 to 1 times
 * _blinkDelay, which is 2.5 to 5 s with the default delay of 5.
 */
using UnityEngine;

class SpokenHeadEye : ExtMonoBeh
{
    [SerializeField]
    private GameObject _eye;

    [SerializeField]
    private float _blinkDelay = 5;

    [SerializeField]
    private float _blinkDuration = 0.5f;

    private bool _close;
    private float _time;

    protected override void OnAwake()
    {
        base.OnAwake();
        _close = false;
        _time = Random.Range(0.5f, 1.5f);

        if (_eye != null)
        {
            _eye.SetActive(_close);
        }
    }

    private void Update()
    {
        if (_eye == null)
        {
            return;
        }

        _time -= Time.deltaTime;
        if (_time < 0)
        {
            _close = !_close;
            _eye.SetActive(_close);
            _time = Random.Range(0.5f, 1) * (_close ? _blinkDuration : _blinkDelay);
        }
    }
}
