/*
 * Sets up a text popup with a number or string, a uniform scale and a random offset, then drifts
 * it by FloatVelocity every frame.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(tk2dTextMesh))]
public class FloatingTextController : MonoBehaviour
{
    private Transform _transform;
    private tk2dTextMesh _textMesh;

    public Vector3 FloatVelocity = new Vector3(0f, 2f, 0f);
    public float PositionVariance = 0.5f;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _textMesh = GetComponent<tk2dTextMesh>();
    }

    public void Setup(string text, float positionVariance, float scale = 1f)
    {
        _textMesh.text = text;
        _textMesh.scale = Vector3.one * scale;
        // The offset is added to the current position, so place the object before calling Setup.
        // It is applied only when the PositionVariance field is positive, using the parameter as
        // the circle's radius.
        if (PositionVariance > 0f)
        {
            var rand = Random.insideUnitCircle * positionVariance;
            _transform.position += (Vector3)rand;
        }
    }

    public void Setup(int number, float positionVariance, float scale = 1f)
    {
        Setup(number.ToString(), positionVariance, scale);
    }

    /// <summary>
    /// Overloads without a variance argument use the PositionVariance field.
    /// </summary>
    public void Setup(string text, float scale = 1f)
    {
        Setup(text, PositionVariance, scale);
    }

    public void Setup(int number, float scale = 1f)
    {
        Setup(number, PositionVariance, scale);
    }

    private void Update()
    {
        _transform.position += FloatVelocity * Time.deltaTime;
    }
}
