/*
 * Slides a HUD border between its authored position and up to three target positions chosen from
 * GameController's current state, easing with SmoothDamp. After each enable it waits Delay seconds
 * before moving. Hide states win over the first target, which wins over the second; any other
 * state returns the border to where it started.
 */
using BriraVel;
using UnityEngine;

public class BattleBorderController : MonoBehaviour
{
    public Vector3 MoveToPosition;
    public Vector3 SecondMoveToPosition;
    public Vector3 HidePosition;
    public float HideSmoothTime;
    public bool StartHidden;
    public bool IgnoreUnityTimeScale;
    public float Delay;
    public GameController.State[] MoveToInStates;
    public GameController.State[] SecondMoveToInStates;
    public GameController.State[] HideInStates;

    private Transform _transform;
    private Vector3 _initialPosition;
    private Vector3 _hideVelocity;
    private float _timer;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        // Stored before the optional jump to HidePosition, so unlisted states return the border to
        // its authored spot.
        _initialPosition = _transform.localPosition;
        if (StartHidden)
            _transform.localPosition = HidePosition;
    }

    private void OnEnable()
    {
        // Restarts the Delay wait each time the object is re-enabled.
        _timer = 0f;
    }

    private void Update()
    {
        var newPosition = transform.localPosition;
        // get the stage
        int stage;
        // A state listed in several arrays resolves in this order: hide, first target, second
        // target.
        if (ContainsState(HideInStates, GameController.Instance.GameState))
            stage = 1;
        else if (ContainsState(MoveToInStates, GameController.Instance.GameState))
            stage = 2;
        else if (ContainsState(SecondMoveToInStates, GameController.Instance.GameState))
            stage = 3;
        else
            stage = 0;

        // act accordingly
        if (_timer >= Delay)
        {
            // Before Delay is reached, newPosition keeps the current position, so the border stays
            // still. After that the timer stops counting and the hide and target cases hold it at
            // Delay.
            switch (stage)
            {
                case 1:     // hide
                    _timer = Delay;
                    newPosition = GetNewLocalPosition(HidePosition);
                    break;
                case 2:     // move to first destination
                    _timer = Delay;
                    newPosition = GetNewLocalPosition(MoveToPosition);
                    break;
                case 3:     // move to second destination
                    _timer = Delay;
                    newPosition = GetNewLocalPosition(SecondMoveToPosition);
                    break;
                default:    // reset
                    newPosition = GetNewLocalPosition(_initialPosition);
                    break;
            }
        }
        else
            _timer += Time.deltaTime;

        Utility.UpdateLocalPosition(_transform, newPosition);
    }

    private Vector3 GetNewLocalPosition(Vector3 targetPosition)
    {
        Vector3 newPosition;
        // All targets share _hideVelocity, so switching target mid-move keeps the current
        // momentum. The unscaled branch uses real frame time with no speed cap, so the border
        // still moves while Time.timeScale is 0.
        if (!IgnoreUnityTimeScale)
            newPosition = Vector3.SmoothDamp(_transform.localPosition, targetPosition, ref _hideVelocity, HideSmoothTime);
        else
            newPosition = Vector3.SmoothDamp(_transform.localPosition, targetPosition, ref _hideVelocity, HideSmoothTime, float.MaxValue, Time.unscaledDeltaTime);
        return newPosition;
    }

    private bool ContainsState(GameController.State[] stateList, GameController.State state)
    {
        // An empty array matches no state.
        for (int i = 0; i < stateList.Length; ++i)
            if (stateList[i] == state)
                return true;
        return false;
    }
}
