using UnityEngine;

/// <summary>
/// Measures the frame rate over each second and keeps the lowest in MinFps, which stays at StartFps
/// until a second has been measured. The first second is skipped, as loading stalls it. It measures
/// only while it sits on an active object of the scene.
/// </summary>
class FpsData : MonoBehaviour
{
    private const int StartFps = 60;

    public static int MinFps = StartFps;

    private float _time;
    private int _frames;
    private bool _skipped;

    private void Update()
    {
        _time += Time.deltaTime;
        _frames++;
        if (_time < 1f)
        {
            return;
        }

        var fps = Mathf.RoundToInt(_frames / _time);
        if (_skipped && fps < MinFps)
        {
            MinFps = fps;
        }
        _skipped = true;
        _time = 0f;
        _frames = 0;
    }
}
