/// <summary>
/// Setup starts a countdown. CheckTimer subtracts the delta and reports true once the timer falls
/// below zero.
/// </summary>
internal class Waiter
{
	float _timer = -1.0f;

	public bool CheckTimer(float duration, float dt)
	{
		_timer -= dt;
		if(_timer < -0.1f)_timer = -1.0f;
		return _timer < 0.0f;
	}

	public void Setup(float duration) 
	{
		_timer = duration;
	}
}
