/*
 * Serializable data for one promotion: id, name, text, sprites, colours.
 */
using UnityEngine;

[System.Serializable]
public class Promo {
	public string name;
	public int id;
	public Sprite logoSprite;
	public Color bgColor;
	public Color textColor;
	public string description;
	public Sprite itemSprite;
}
