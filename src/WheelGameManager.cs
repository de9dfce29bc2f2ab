/*
 * Waits for the first left mouse press, then turns this object once by maxAngle over turntime
 * seconds, following myACurve.
 */
using UnityEngine;
using System.Collections;

public class WheelGameManager : MonoBehaviour {
	public float turntime = 1f;
	public float maxAngle = 90f;
	public AnimationCurve myACurve;
	bool isClickedOnce = false;

	Transform startAngle;
	// Use this for initialization
	void Start () {
		StartCoroutine (wheelRoutine ());
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator doSpin(){
		Debug.Log ("spin");

		float timer = 0f;
		float startAngle = transform.eulerAngles.z;

		while(timer < turntime){
			// The curve's input runs from 0 to 1 over turntime and its output scales maxAngle, so
			// a curve that ends at 1 avoids a jump at the final snap.
			float angle = myACurve.Evaluate(timer / turntime) * maxAngle;
			transform.localEulerAngles = new Vector3(0,0,angle + startAngle);

			timer += Time.deltaTime;
			Debug.Log (angle);
			yield return new WaitForEndOfFrame ();
		}

		transform.localEulerAngles = new Vector3(0,0,maxAngle + startAngle);

		yield return null;
	}

	IEnumerator wheelRoutine(){
		while (isClickedOnce == false) {
			Debug.Log ("waiting for click...");

			if (Input.GetMouseButton (0)) {
				Debug.Log ("user clicks");
				StartCoroutine (doSpin ());
				// Setting the flag ends the wait loop, so later clicks are ignored.
				isClickedOnce = true;
			}

			yield return new WaitForEndOfFrame ();
		}

		yield return null;
	}
}
