using UnityEngine;

/// <summary>
/// Grows the object from the scale it had when first enabled to ScaleMax over ScaleTime
/// seconds, starting again on each enable.
/// </summary>
public class SpriteScaler : MonoBehaviour
{
	public Vector3 ScaleMax = Vector3.one;
	public float ScaleTime = 0.5f;

	private Transform _transform;
	private Vector3 _startScale;
	private float _timer;

	private void Awake()
	{
		_transform = transform;
		_startScale = _transform.localScale;
	}

	private void OnEnable()
	{
		_timer = 0f;
		_transform.localScale = _startScale;
	}

	private void Update()
	{
		_timer += Time.deltaTime;
		_transform.localScale = Vector3.Lerp(_startScale, ScaleMax, ScaleTime <= 0f ? 1f : _timer / ScaleTime);
	}
}
