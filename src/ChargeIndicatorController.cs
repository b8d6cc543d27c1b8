using UnityEngine;

public class ChargeIndicatorController : MonoBehaviour {
    public Transform ProgressIndicator;
    public tk2dSprite AreaIndicator;

    private Transform _areaIndicatorTr;

    private void Awake() {
        ProgressIndicator.gameObject.SetActive(false);
        AreaIndicator.gameObject.SetActive(false);
        _areaIndicatorTr = AreaIndicator.GetComponent<Transform>();
    }

    /// <summary>
    /// Range is (min, max) radius; progress 0..1 moves between them, and zero or less hides both
    /// indicators.
    /// </summary>
    public void UpdateIndicator(Vector3 position, float progress, Vector2 range) {
        if (progress > 0) {
            ProgressIndicator.gameObject.SetActive(true);
            AreaIndicator.gameObject.SetActive(true);

            // calc the radius by the lerped value based on progress
            float rangeDiff = range.y - range.x;
            // e.g. range (1, 3) and progress 0.5 give a scale of 2.
            ProgressIndicator.localScale = Vector3.one * (range.x + rangeDiff * progress);
            ProgressIndicator.position = position;

            // scale the area indicator to contain the specified charging range
            _areaIndicatorTr.localScale = Vector3.one * range.y;
            _areaIndicatorTr.position = position;

            // rotate faster as the progress increases
            _areaIndicatorTr.Rotate2D(progress * 360.0f * Time.deltaTime);

            // lerp the alpha
            Color c = AreaIndicator.color;
            c.a = progress;
            AreaIndicator.color = c;
        } else {
            ProgressIndicator.gameObject.SetActive(false);
            AreaIndicator.gameObject.SetActive(false);
        }
    }
}
