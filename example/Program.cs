using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The host's part: builds the scene in code, wiring the fields as the inspector would, and runs it
/// through the stand-in's frame loop. Usage: Example VIDEO_FILE
/// </summary>
public class Program {
	// Every object here sits on the app's canvas, so each is a UI object.
	public static GameObject Make(string name, Transform parent = null) {
		// Passing typeof(RectTransform) makes transform a RectTransform, which the casts in
		// MakeManager rely on; a plain Transform would make them throw InvalidCastException.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) {
			go.transform.SetParent(parent);
		}
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component {
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Lays out one promo as a child of container, with children named Logo, Background, Promo Text
	/// and, when asked, Item and Badge; the catalogue test expects the parsed Promo to read its
	/// name, text, colours and sprites back from these.
	/// </summary>
	static void AddPromo(Transform container, string name, string text, bool item, bool badge) {
		Transform p = Make(name, container).transform;
		Add<Image>("Logo", p).sprite = new Sprite { name = name + " logo" };
		Add<Image>("Background", p).color = new Color(0.9f, 0.2f, 0.1f);
		Text t = Add<Text>("Promo Text", p);
		t.text = text;
		t.color = new Color(1f, 1f, 1f);
		if (item) {
			Add<Image>("Item", p).sprite = new Sprite { name = name + " item" };
		}
		if (badge) {
			Add<Image>("Badge", p).sprite = new Sprite { name = name + " badge" };
		}
	}

	public static PromoManager MakeManager() {
		PromoManager pm = Add<PromoManager>("Promo Manager");
		pm.promoList = new List<Promo>();
		pm.specialPromoList = new List<SpecialPromo>();
		pm.promoContainer = (RectTransform)Make("Promos").transform;
		pm.specialPromoContainer = (RectTransform)Make("Special Promos").transform;
		AddPromo(pm.promoContainer, "Coffee", "Free coffee", true, false);
		AddPromo(pm.promoContainer, "Donut", "Half-price donut", false, false);
		AddPromo(pm.promoContainer, "Juice", "Two juices for one", true, false);
		AddPromo(pm.specialPromoContainer, "Opening Day", "Free breakfast", false, true);
		AddPromo(pm.specialPromoContainer, "Birthday", "Free cake", true, true);
		// Parsing runs only after every child exists; the tests expect ids 0, 1, 2 for the regular
		// promos in child order and 1000 for the first special.
		pm.ParsePromos();
		pm.ParseSpecialPromos();
		return pm;
	}

	// 18 sectors: every third one (2, 5, 8, ...) loses, the others name promo ids 0 to 2.
	public static PromoWheel MakeWheel(PromoManager pm) {
		PromoWheel wheel = Add<PromoWheel>("Wheel");
		wheel.pm = pm;
		wheel.spinExterior = Add<Animator>("Wheel Exterior");
		wheel.spinInterior = Make("Wheel Interior", wheel.spinExterior.transform).transform;
		wheel.sectors = new List<WheelSector>();
		for (int i = 0; i < 18; i++) {
			// Worked: i = 0 and 1 give 0; 2 gives -1; 3 and 4 give 1; 5 gives -1; 6 and 7 give 2;
			// 8 gives -1; 9 restarts at 0, so the pattern repeats every nine sectors. GetPromo
			// below needs ids 0 to 2 already parsed.
			int id = i % 3 == 2 ? -1 : i / 3 % 3;
			wheel.sectors.Add(new WheelSector { promoIds = new List<int> { id }, promoName = id < 0 ? "Try again" : pm.GetPromo(id).name });
		}
		wheel.currentText = Add<Text>("Current Sector");
		wheel.winPanel = Make("Win Panel");
		wheel.winCoupon = Add<Image>("Coupon", wheel.winPanel.transform);
		wheel.winLogo = Add<Image>("Logo", wheel.winPanel.transform);
		wheel.winText = Add<Text>("Text", wheel.winPanel.transform);
		wheel.losePanel = Make("Lose Panel");
		wheel.maxSpinText = Make("Max Spin Text");
		wheel.winSfx = Add<AudioSource>("Win Sound");
		wheel.loseSfx = Add<AudioSource>("Lose Sound");
		wheel.buttonSpin = Add<Button>("Spin Button");
		wheel.winPanel.SetActive(false);
		wheel.losePanel.SetActive(false);
		return wheel;
	}

	public static VideoUI MakeVideo(string url, bool withPlayButton) {
		VideoUI video = Add<VideoUI>("Video");
		video.videoURL = url;
		video.playButton = withPlayButton ? Add<Button>("Play Button") : null;
		video.videoFinished = new UnityEvent();
		return video;
	}

	public static WheelGameManager MakeClickWheel() {
		WheelGameManager clickWheel = Add<WheelGameManager>("Click Wheel");
		clickWheel.myACurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		return clickWheel;
	}

	static void Main(string[] args) {
		PromoManager pm = MakeManager();
		foreach (Promo p in pm.promoList.Concat(pm.specialPromoList)) {
			Console.WriteLine("[catalogue] " + p.name + ", id " + p.id + ": " + p.description);
		}

		PromoWheel wheel = MakeWheel(pm);
		// Each pass is one spin of 7.1 s at 0.02 s frames (355 frames). The loop stops after the
		// first spin that leaves maxSpinText active, which the tests expect once five coupons are
		// held.
		do {
			// The player closes the result panel before the next spin.
			wheel.winPanel.SetActive(false);
			wheel.losePanel.SetActive(false);
			wheel.Spin();
			Engine.Run(7.1f);
			Console.WriteLine("[wheel] sector " + wheel.targetSector + ", pointer showed " + wheel.currentText.text + ", "
				+ (wheel.winPanel.activeSelf ? "win: " + wheel.winText.text : "lose") + ", coupons " + pm.GetUserCouponsCount()
				+ ", max-spin text " + (wheel.maxSpinText.activeSelf ? "shows" : "hidden"));
		} while (!wheel.maxSpinText.activeSelf);

		Dictionary<int, int> coupons = pm.GetUserCoupons();
		Console.WriteLine("[wallet] " + string.Join(", ", coupons.Select(c => pm.GetPromo(c.Key).name + " x" + c.Value)));
		int held = coupons.Keys.First();
		// Range(0, Count + 1) is 0 to 3 here. Won coupons come from the wheel's ids 0 to 2, so
		// some id in range is unheld; with all three held it is 3, which no promo has.
		int notHeld = Enumerable.Range(0, pm.promoList.Count + 1).First(i => !coupons.ContainsKey(i));
		Console.WriteLine("[wallet] redeem id " + held + ": " + pm.RedeemPromo(held) + ", redeem id " + notHeld + ": "
			+ pm.RedeemPromo(notHeld) + ", coupons now " + pm.GetUserCouponsCount());

		foreach (SpecialPromo s in pm.specialPromoList) {
			s.prefix = "SPRING";
		}
		SpecialPromo special = pm.GetSpecialPromo(1001, "SPRING");
		// The key is the prefix followed by the id, for example SPRING1001, the same form the test
		// passes as B1000.
		string key = special.prefix + special.id;
		Console.WriteLine("[special] " + special.name + " (" + key + ") available: " + pm.IsSpecialPromoAvailable(key));
		pm.RedeemSpecialPromo(key);
		Console.WriteLine("[special] after redeeming, available: " + pm.IsSpecialPromoAvailable(key));

		WheelGameManager clickWheel = MakeClickWheel();
		// One 0.1 s frame, so the click wheel gets its first tick before its angle is read.
		Engine.Run(0.1f, 0.1f);
		Console.WriteLine("[click wheel] angle before the click " + clickWheel.transform.eulerAngles.z);
		Input.heldButtons[0] = true;
		Engine.Run(clickWheel.turntime + 0.2f, 0.1f);
		Input.heldButtons[0] = false;
		Console.WriteLine("[click wheel] angle after the click " + clickWheel.transform.eulerAngles.z);

		// Without an argument the URL is empty; the stub player prepares only a path to an
		// existing file, so the button never shows and Main returns early.
		VideoUI video = MakeVideo(args.Length > 0 ? args[0] : "", true);
		video.videoFinished.AddListener(() => Console.WriteLine("[video] finished at " + Time.time.ToString("0.00") + " s"));
		Engine.Run(0.5f);
		if (!video.playButton.gameObject.activeSelf) {
			Console.WriteLine("[video] never became ready: " + video.videoURL);
			return;
		}
		VideoPlayer player = video.GetComponent<VideoPlayer>();
		Console.WriteLine("[video] ready, play button shows; play at " + Time.time.ToString("0.00") + " s");
		video.Play();
		// Four seconds is past the stub player's three-second length, so playback ends and rewinds
		// inside this run; the toggles that follow start from a finished player.
		Engine.Run(4f);
		video.TogglePlay();
		Engine.Run(1f);
		Console.WriteLine("[video] toggled: playing " + player.isPlaying + " at " + player.time.ToString("0.00") + " s");
		video.Pause();
		Console.WriteLine("[video] paused: playing " + player.isPlaying);
		video.TogglePlay();
		Console.WriteLine("[video] toggled: playing " + player.isPlaying);
	}
}
