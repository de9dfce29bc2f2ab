/*
 * Spins a prize wheel, picks the sector it lands on, eases the inner wheel onto that sector and
 * then shows a win or lose panel. Spin starts SpinRoutine, which picks targetSector, rotates the
 * wheel over seven seconds and calls setResultPanel. While the wheel turns, Update shows the name
 * of the sector under the pointer. A win takes a random promo id from the sector and records it
 * through PromoManager.WinPromo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WheelSector {
	public List<int> promoIds;
	public string promoName = "None";

	public int GetRandomID() {
		// The int overload of Random.Range excludes its upper bound, so every index in promoIds is
		// possible.
		return promoIds [Random.Range (0, promoIds.Count)];
	}
}

public class PromoWheel : MonoBehaviour {

	public PromoManager pm;

	public Transform spinInterior;
	public Animator spinExterior;
	public int targetSector;

	public bool testRun;

	public List<WheelSector> sectors;

	bool isSpinning;

	public Text currentText;

	//UI Elements
	public Image winCoupon;
	public Image winLogo;
	public Text winText;

	public GameObject winPanel;
	public GameObject losePanel;

	public GameObject maxSpinText;

	//Sounds
	public AudioSource winSfx;
	public AudioSource loseSfx;

	public Button buttonSpin;

	public void Spin() {
		if (isSpinning) {
			return;
		}

		buttonSpin.enabled = false;
		spinExterior.SetTrigger ("Spin");
		// SpinRoutine sets isSpinning before its first yield, so a second call in the same frame
		// already returns early.
		StartCoroutine ("SpinRoutine");
	}

	void OnDisable() {
		isSpinning = false;
		buttonSpin.enabled = true;
	}

	bool isLoseSlot() {
		// A sector whose first id is -1 is a losing sector.
		if (sectors [targetSector].promoIds[0] == -1) {
			return true;
		}
		return false;
	}

	void setWinPanel() {
		Debug.Log (targetSector);
		Debug.Log (sectors [targetSector].promoName);

		Promo promo = PromoManager.Instance.GetPromo (sectors [targetSector].GetRandomID());

		winCoupon.color = promo.bgColor;
		winLogo.sprite = promo.logoSprite;
		winText.text = promo.description;
		winText.color = promo.textColor;

		winSfx.Play ();
		winPanel.SetActive (true);

		PromoManager.Instance.WinPromo (promo.id);
	}

	void setResultPanel() {
		if (!isLoseSlot ()) {
			setWinPanel ();
		} 
		else {
			loseSfx.Play ();
			losePanel.SetActive (true);
		}

		buttonSpin.enabled = true;
	}

	IEnumerator SpinRoutine() {
		isSpinning = true;
	
		float duration = 7;
		float startTime = Time.time;
		float ease = 0f;

		float startAngle = spinInterior.localEulerAngles.z;

		//pick a random result based on the target sector
		if (!testRun) {
			if (PromoManager.Instance.GetUserCouponsCount ()  < 5) {
				targetSector = Random.Range (0, sectors.Count);
				maxSpinText.gameObject.SetActive(false);
			} 
			else {
				// Once the player holds five or more coupons, only sectors 2, 5, 8, 11, 14 and 17
				// can be chosen.
				targetSector = Random.Range (0, 6) * 3 + 2;
				maxSpinText.gameObject.SetActive(true);
			}
		}
		else {
			// In a test run, the targetSector value set in the inspector is used as is.
			if (PromoManager.Instance.GetUserCouponsCount () < 5) {
				maxSpinText.gameObject.SetActive (false);
			} 
			else {
				maxSpinText.gameObject.SetActive (true);
			}
		}

		float targetAngle = (float)targetSector / sectors.Count * 360f;
		// With 18 sectors and targetSector 2: 2/18*360 = 40, then 360 - 40 = 320, plus the integer
		// half-sector 10, gives 330.
		targetAngle = (360f - targetAngle) + (360 / sectors.Count / 2); //Find position adjusted to center

		Debug.Log (targetAngle);

		while ((Time.time - startTime) < duration) {
			ease = Easing.QuadEaseInOut (Time.time - startTime, 0f, 1f, duration);
			
			spinInterior.localEulerAngles = new Vector3 (0, 0, startAngle + (targetAngle - startAngle) * ease);
			yield return new WaitForEndOfFrame ();
		}

		// Snaps to the exact angle, because the last eased frame may stop short of it.
		spinInterior.localEulerAngles = new Vector3 (0, 0, targetAngle);
		isSpinning = false;
		setResultPanel ();
	}

	void Update() {
		if (isSpinning) {
			float sectorAngle = spinExterior.transform.localEulerAngles.z + spinInterior.localEulerAngles.z;

			//Offset and proper clamping
			sectorAngle -= 360 / sectors.Count / 2;
			sectorAngle %= 360f;
			sectorAngle = 360f - sectorAngle;

			// Adds both wheel rotations, shifts back half a sector and mirrors the result, so the
			// rounded index follows the same sector order as targetAngle.
			int sectorID = (Mathf.RoundToInt(sectors.Count * (sectorAngle / 360f))) % sectors.Count;

			currentText.text = sectors[sectorID].promoName;
		}
	}
}
