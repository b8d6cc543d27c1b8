/*
 * After the game controller initializes, it records the resting local position. Each frame it
 * smooth-damps the element toward that position while the chosen state lasts, and toward a hide
 * target afterwards.
 */
using UnityEngine;
using System.Collections;

public class BattleIntroFlyBy : MonoBehaviour
{
	Transform _transform;
	Vector3 _initalPosition;
	Vector3 _hidePosition;
	Vector3 _velocity;

	float _timer;

	public float Delay;
	public float Duration;
	public float SmoothTime;
	public Vector3 CustomHidePosition;
	public bool UseCustomHidePosition;
	public GameController.State ShowInState;

	void Awake ()
	{
		_transform = GetComponent<Transform>();
	}

	IEnumerator Start()
	{
		while (!GameController.Instance.IsInitialized)
			yield return null;

		_initalPosition = _transform.localPosition;
		_hidePosition = _initalPosition + CustomHidePosition;

		while (true)
		{
			yield return null;

			if (GameController.Instance.GameState == ShowInState)
			{
				_timer += Time.deltaTime;
				if(_timer >= Delay)
				{	
					// A Duration of zero keeps it shown for as long as the state lasts.
					if(Duration == 0 || _timer < Delay + Duration)
					{
						_transform.localPosition = Vector3.SmoothDamp(_transform.localPosition, _initalPosition, ref _velocity, SmoothTime);
						continue;
					}
				}
			}
			
			// The timer grows only during ShowInState and is never reset, so before Delay has
			// passed the element stays where it was placed.
			if(_timer >= Delay)
			{
				// Without a custom offset it is mirrored through the parent origin, so (3,1,0)
				// hides at (-3,-1,0).
				var hidePosition = UseCustomHidePosition? _hidePosition : -_initalPosition;
				_transform.localPosition = Vector3.SmoothDamp(_transform.localPosition, hidePosition, ref _velocity, SmoothTime);
			}
		}
	}
}
