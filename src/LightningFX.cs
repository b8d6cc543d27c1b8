/*
 * Draws a scrolling tiled bolt from a point toward a target transform, then fades it and returns
 * it to its pool. Activate sizes, aims and tints the sprite. Update scrolls the texture every
 * frame and, once FadeDelay has passed, lowers alpha until Deactivate releases the bolt. Disabling
 * an active bolt also releases it.
 */
using UnityEngine;

[RequireComponent(typeof(PoolAnchor))]
public class LightningFX : MonoBehaviour {
    public Color EffectColor = Color.blue;
    public float AnimationSpeed = 5;
    public float FadeTime = 0.5f;
    public float FadeDelay;

    private Transform _transform;
    private Renderer _renderer;
    private tk2dTiledSprite _tiledSprite;
    private PoolAnchor _poolAnchor;
    private Transform _destination;

    private bool _activated;

    private Color _currentColor;
    private float _distance;
    private float _age;

    private void Awake() {
        _transform = GetComponent<Transform>();
        _poolAnchor = GetComponent<PoolAnchor>();
        _renderer = GetComponent<Renderer>();
        _tiledSprite = GetComponent<tk2dTiledSprite>();
    }

    private void OnDisable() {
        if (_activated) {
            Deactivate();
        }
    }

    private void Update() {
        // The offset follows Time.time rather than age, so the texture keeps scrolling even while
        // the bolt is inactive.
        _renderer.sharedMaterial.mainTextureOffset = new Vector2(Time.time * -AnimationSpeed, 0);

        if (!_activated) {
            return;
        }

        if (_age > FadeDelay) {
            // Alpha falls by one full unit per FadeTime; for example, from 1 with FadeTime 0.5 it
            // reaches 0.05 after about 0.48 s.
            _currentColor.a -= 1 / FadeTime * Time.deltaTime;
            _tiledSprite.color = _currentColor;

            // The bolt is released at 0.05 alpha, just short of full transparency.
            if (_currentColor.a <= 0.05f) {
                Deactivate();
            }
        }

        _age += Time.deltaTime;
    }

    public void Activate(Vector2 origin, Transform destination) {
        _transform.position = origin;
        _destination = destination;
        // Distance and facing are computed only here, so the bolt does not follow the destination
        // if it moves afterwards.
        _distance = Vector3.Distance(_transform.position, _destination.position);

        // id like to use tiledsprite.scale here instead, but it resets down to 1 after 1 frame
        Vector2 d = _tiledSprite.dimensions;
        // The width is the distance times 100, divided by the x scale; for example, 3 units at
        // scale 1 gives 300.
        d.x = _distance * 100f / _tiledSprite.scale.x;
        _tiledSprite.dimensions = d;

        _transform.LookAt2D(destination);

        // Each use fades from EffectColor.
        _currentColor = EffectColor;
        _activated = true;

        // Hack to recompile shader to use discard and therefore work with transparency
        _renderer.material.shader = Shader.Find("tk2d/Custom/BlendVertexColorUVEnabled");
    }

    public void Deactivate() {
        _activated = false;
        // Restoring EffectColor and age readies the sprite for its next pooled use.
        _tiledSprite.color = EffectColor;
        _currentColor = EffectColor;
        _age = 0;
        _poolAnchor.Release();
    }
}
