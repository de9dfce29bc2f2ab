using UnityEngine;

[System.Serializable]
public class SpecialPromo : Promo {
	public Sprite badgeSprite;
	// Set per entry in the inspector.
	public string prefix;
}
