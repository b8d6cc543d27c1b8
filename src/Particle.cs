/*
 * Moves a pooled sprite particle by hand each frame: it falls under scaled 2D gravity while
 * spinning, and it can fade and return to the pool after a set time. A ground-hit sound plays at
 * most once per Setup. Once on the ground, the particle either slides with the foreground or keeps
 * falling while it grows. Setup must be called on each reuse to reset velocity, spin and ground
 * state.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(PoolAnchor))]
[RequireComponent(typeof(SpriteFader))]
public class Particle : MonoBehaviour
{
    public Vector2 RotationSpeedRange = new Vector2(180, 540);
    public bool UseGroundLevel;
    [DarkTonic.MasterAudio.SoundGroup]  public string GroundHitSound;
    [Range(0, 1)]   public float GroundHitSoundPlayRatio = 1;

    [HideInInspector]
    public tk2dSprite Sprite;

    private Transform _transform;
    private PoolAnchor _poolAnchor;
    private SpriteFader _fader;

    private float _scaleIntensity;
    private bool _hasHitGround;

    private Vector3 _velocity;
    private float _rotation;
    private float _gravity;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _poolAnchor = GetComponent<PoolAnchor>();
        _fader = GetComponent<SpriteFader>();

        Sprite = GetComponent<tk2dSprite>();
    }

    public void Setup(Vector3 velocity, float fadeTime = -1, float fadeDelay = 0, string spriteName = "", float scaleRate = 0, float gravity = 1)
    {
        _velocity = velocity;
        _gravity = gravity;
        _rotation = Random.Range(RotationSpeedRange.x, RotationSpeedRange.y);

        if (Sprite != null && !string.IsNullOrEmpty(spriteName))
        {
            Sprite.SetSprite(spriteName);
        }

        // A fadeTime of -1 means no fade and no timed release; any other value fades and releases
        // after fadeTime plus fadeDelay, so 0.5 and 0.2 give 0.7 s.
        if (!BriraVel.Utility.Approximately(fadeTime, -1, 10e-6f))
        {
            _fader.FadeOut(fadeTime, fadeDelay);
            _poolAnchor.ReleaseAfter(fadeTime + fadeDelay);
        }

        // scaleRate is the chance that a particle grows: 0.3 gives about 30 percent, each with an
        // intensity between 0 and 4.
        _scaleIntensity = (scaleRate > 0 && Random.value < scaleRate) ? Random.Range(0.0f, 4.0f) : 0.0f;
        _hasHitGround = false;
    }

    private void Update()
    {
        // Whether the particle is below ground is decided by y alone, whatever UseGroundLevel is
        // set to.
        bool hasHitGround = _transform.position.y < GameController.Instance.GroundLevel;
        if (hasHitGround && !_hasHitGround)
        {
            if (!string.IsNullOrEmpty(GroundHitSound) && Random.value < GroundHitSoundPlayRatio)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound(GroundHitSound);
            }

            _hasHitGround = true;
        }

        if (UseGroundLevel && hasHitGround && _scaleIntensity == 0.0f)
        {
            Vector3 groundTranslation = Vector3.right * GameController.Instance.ForegroundVelocity * Time.deltaTime;
            _transform.Translate(groundTranslation);
        }
        else
        {
            // Fall under gravity while spinning at a constant rate.
            _velocity += (Vector3)Physics2D.gravity * _gravity * Time.deltaTime;
            // Growing particles also move faster: an intensity of 2 multiplies speed by 1.3.
            _transform.position += _velocity * (1.0f + _scaleIntensity * 0.15f) * Time.deltaTime;
            _transform.Rotate(0, 0, _rotation * Time.deltaTime);
        }

        if (_scaleIntensity > 0.0f)
        {
            // Growing particles are drawn at sorting order 750 and scale up by their intensity per
            // second.
            Sprite.SortingOrder = 750;
            Sprite.scale += Vector3.one * _scaleIntensity * Time.deltaTime;
        }
    }
}
