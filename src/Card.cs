/*
 * Holds the inspector-set labels, buttons, sprites, stars and integer Id of one shop card. Only
 * Awake has logic: it fills background from a child named Back.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
    public UILabel promoText;
    public UILabel specialOffferText;
    public UILabel name;
    public UILabel description;
    public Transform buyButton;
    public Transform equipButton;
    public Transform equipCenter;
    public Transform upgradeButton;
    public Transform upgradeButtonCenter;
    public Stars stars;
    public UISprite iconItem;
    public Transform startGO;
    public int Id;
    public UILabel priceMini;
    public UILabel localizatedPrice;
    public UILabel localizatedCurency;
    public UISprite background;
    
    public GameObject weaponEquiped;

    void Awake()
    {
        // If no child named Back exists, background keeps whatever was assigned in the inspector.
        if (transform.FindChild("Back") != null)
            background = transform.FindChild("Back").GetComponent<UISprite>();
    }
}
