/*
 * Keeps one persistent PromoManager that builds promo records from the child objects of two UI
 * containers and counts, in PlayerPrefs, how many coupons of each promo the player holds. Run the
 * parse methods before GetPromo, GetSpecialPromo or the coupon totals, because those read the
 * lists the parse methods fill. WinPromo and RedeemPromo raise and lower a counter stored under
 * "PromoID" plus the id. Special promos instead use a string flag stored under a key the caller
 * supplies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PromoManager : MonoBehaviour {

	public List<Promo> promoList;
	public List<SpecialPromo> specialPromoList;

	public RectTransform promoContainer;
	public RectTransform specialPromoContainer;

	private static PromoManager _instance;

	public void Start() {
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Found on first access and cached; it stays null if the scene has no PromoManager.
	/// </summary>
	public static PromoManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<PromoManager> ();
			}
			return _instance;
		}
	}

	public void ParsePromos() {
		promoList.Clear();
		for (int i = 0; i < promoContainer.childCount; i++) {
			Transform p = promoContainer.GetChild(i);

			Promo newPromo = new Promo();
			newPromo.name = p.name;
			// The id equals the child index, so a promo's id is also its index for GetPromo and
			// for the coupon loops.
			newPromo.id = i;
			// Each child needs Logo, Background and Promo Text children, or Find returns null and
			// the component read throws; Item is optional.
			newPromo.logoSprite = p.Find("Logo").GetComponent<Image>().sprite;
			newPromo.bgColor = p.Find("Background").GetComponent<Image>().color;
			newPromo.textColor = p.Find("Promo Text").GetComponent<Text>().color;
			newPromo.description = p.Find("Promo Text").GetComponent<Text>().text;

			Transform promoItem = p.Find("Item");

			if (promoItem != null) {
				newPromo.itemSprite = promoItem.GetComponent<Image>().sprite;
			}

			promoList.Add(newPromo);
		}
	}

	public void ParseSpecialPromos() {
		specialPromoList.Clear();
		for (int i = 0; i < specialPromoContainer.childCount; i++) {
			Transform p = specialPromoContainer.GetChild(i);
			SpecialPromo newPromo = new SpecialPromo();

			Debug.Log("Found " + p.name);

			newPromo.name = p.name;
			// Special ids start at 1000, so they never overlap regular ids, and the coupon totals,
			// which only scan ids below promoList.Count, never include them.
			newPromo.id = i + 1000;
			newPromo.logoSprite = p.Find("Logo").GetComponent<Image>().sprite;
			newPromo.bgColor = p.Find("Background").GetComponent<Image>().color;
			newPromo.textColor = p.Find("Promo Text").GetComponent<Text>().color;
			newPromo.description = p.Find("Promo Text").GetComponent<Text>().text;
			newPromo.badgeSprite = p.Find ("Badge").GetComponent<Image> ().sprite;

			Transform promoItem = p.Find("Item");

			if (promoItem != null) {
				newPromo.itemSprite = promoItem.GetComponent<Image>().sprite;
			}

			specialPromoList.Add(newPromo);
		}
	}

	public void WinPromo(int promoID) {
		int promoCount = PlayerPrefs.GetInt ("PromoID" + promoID, 0);

		PlayerPrefs.SetInt ("PromoID" + promoID, promoCount + 1); 

		Debug.Log (PlayerPrefs.GetInt ("PromoID" + promoID, -1) + "x for [" + promoID + "]");
	}

	public bool RedeemPromo(int promoID) {
		int promoCount = PlayerPrefs.GetInt ("PromoID" + promoID, 0);

		if (promoCount <= 0) {
			return false;
		}
		else {
			// A count of 1 deletes the key rather than storing 0; either way the key then reads
			// back as 0 through the default.
			if (promoCount == 1) {
				PlayerPrefs.DeleteKey ("PromoID" + promoID);
			}
			else {
				PlayerPrefs.SetInt ("PromoID" + promoID, promoCount - 1);
			}

			return true;
		}
	}

	public Dictionary<int, int> GetUserCoupons() {
		Dictionary<int,int> coupons = new Dictionary<int,int> ();

		for (int i = 0; i < promoList.Count; i++) {
			int count = PlayerPrefs.GetInt ("PromoID" + i, 0);
			if (count > 0) {
				coupons.Add (i, count);
			}
		}
		return coupons;
	}

	public int GetUserCouponsCount() {
		int count = 0;
		for (int i = 0; i < promoList.Count; i++) {
			count += PlayerPrefs.GetInt ("PromoID" + i, 0);
		}
		return count;
	}

	public Promo GetPromo(int index) {
		return promoList [index];
	}

	public void RedeemSpecialPromo(string promoKey) {
		PlayerPrefs.SetString (promoKey, "Not Available");
	}

	public bool IsSpecialPromoAvailable(string promoKey) {
		// A key that was never written counts as available; RedeemSpecialPromo marks it
		// unavailable for good.
		return PlayerPrefs.GetString (promoKey, "Available") == "Available";
	}

	public SpecialPromo GetSpecialPromo(int id, string prefix) {
		return specialPromoList.Find (p => p.id == id && p.prefix == prefix);
	}
}
