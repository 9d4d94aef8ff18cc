/*
 * Sets the macaroon sprite from a colour ID; an ID at or beyond the array length leaves the sprite
 * unchanged.
 */
using UnityEngine;

public class FlyMacaroonEffect : MonoBehaviour
{

    [SerializeField] Sprite[] _sprites;
    [SerializeField] SpriteRenderer m_macaroonSprite;

    public void SetColor(int colorID)
    {
        if (colorID < _sprites.Length)
        {
            m_macaroonSprite.sprite = _sprites[colorID];
        }
    }
}
