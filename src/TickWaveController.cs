/*
 * Configures a wave tick marker. It shows the number label only for positive numbers, gives the
 * sprite and label the same sorting order, and tints the sprite with the given color or white when
 * none is passed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(tk2dSprite))]
public class TickWaveController : MonoBehaviour
{
    private tk2dSprite _sprite;
    public tk2dTextMesh Number;

    private void Awake()
    {
        // Cached here, so Setup must not run before Awake.
        _sprite = GetComponent<tk2dSprite>();
    }

    public void Setup(int number = 0, int layer = 0, Color? color = null)
    {
        if (number > 0)
        {
            Number.gameObject.SetActive(true);
            Number.text = number.ToString();
        }
        else
        {
            Number.gameObject.SetActive(false);
        }
        _sprite.SortingOrder = layer;
        Number.SortingOrder = layer;
        if (color != null)
        {
            _sprite.color = (Color)color;

        }
        else
        {
            _sprite.color = Color.white;
        }
    }
}
