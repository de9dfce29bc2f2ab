/*
 * Runs xUnit checks against the scenes built by the example's Make methods, driving time with
 * Engine.Run. One manager is shared by every test, and PlayerPrefs, Time and the object list
 * persist between tests, so wallet tests first delete the coupon keys they touch. Wheel tests run
 * 7.1 s per spin and check the landing angle, panels and wallet. Video tests rely on the stub
 * player preparing any existing file and ending after three seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The scenes are the example's. One class, so the tests run one at a time over the stand-in's
// process-wide state.
public class JobTests {
	/// <summary>
	/// Built once for the whole class; tests change its specials' prefixes and its coupons, and
	/// later tests see those changes.
	/// </summary>
	static PromoManager pm = Program.MakeManager();
	// The stand-in's player prepares any file that exists.
	static string clip = typeof(JobTests).Assembly.Location;

	/// <summary>
	/// Keys are "PromoID" plus the id, as the wallet test reads back with PromoID1; these cover the
	/// three regular ids and the first special.
	/// </summary>
	static void ClearCoupons() {
		foreach (int id in new[] { 0, 1, 2, 1000 }) {
			PlayerPrefs.DeleteKey("PromoID" + id);
		}
	}

	static PromoWheel Spin(int targetSector) {
		PromoWheel w = Program.MakeWheel(pm);
		w.testRun = true;
		w.targetSector = targetSector;
		w.Spin();
		return w;
	}

	[Fact]
	public void CatalogueReadsEachChild() {
		pm.ParsePromos();
		Promo donut = pm.promoList[1];
		SpecialPromo special = pm.specialPromoList[0];
		Assert.Equal(new[] { 0, 1, 2 }, pm.promoList.Select(p => p.id));
		Assert.Equal(("Donut", "Half-price donut", "Donut logo", null), (donut.name, donut.description, donut.logoSprite.name, donut.itemSprite));
		Assert.Equal((new Color(0.9f, 0.2f, 0.1f), new Color(1f, 1f, 1f)), (donut.bgColor, donut.textColor));
		Assert.Equal("Coffee item", pm.promoList[0].itemSprite.name);
		Assert.Equal((1000, "Opening Day", "Opening Day badge"), (special.id, special.name, special.badgeSprite.name));
	}

	[Fact]
	public void WalletCountsAndRedeemsCoupons() {
		ClearCoupons();
		pm.WinPromo(1);
		pm.WinPromo(1);
		pm.WinPromo(1000);
		// WinPromo(1000) names a special id, yet the expected wallet holds only id 1, with a count
		// of two.
		Assert.Equal(new Dictionary<int, int> { [1] = 2 }, pm.GetUserCoupons());
		Assert.Equal(2, pm.GetUserCouponsCount());
		Assert.True(pm.RedeemPromo(1));
		Assert.True(pm.RedeemPromo(1));
		Assert.False(pm.RedeemPromo(1));
		Assert.False(pm.RedeemPromo(0));
		Assert.Equal(-1, PlayerPrefs.GetInt("PromoID1", -1));
	}

	[Fact]
	public void SpecialPromoIsFoundByIdAndPrefixAndUsedOnce() {
		PlayerPrefs.DeleteKey("B1000");
		pm.specialPromoList[0].prefix = "B";
		Assert.Same(pm.specialPromoList[0], pm.GetSpecialPromo(1000, "B"));
		Assert.Null(pm.GetSpecialPromo(1000, "C"));
		Assert.Null(pm.GetSpecialPromo(1001, "B"));
		Assert.True(pm.IsSpecialPromoAvailable("B1000"));
		pm.RedeemSpecialPromo("B1000");
		Assert.False(pm.IsSpecialPromoAvailable("B1000"));
	}

	[Fact]
	public void WheelWinsTheTargetSector() {
		ClearCoupons();
		PromoWheel w = Spin(4);
		Engine.Run(7.1f);
		// 18 sectors of 20 degrees each: sector 4 is expected at 360 - 80 + 10 = 290, the extra 10
		// being half a sector.
		Assert.Equal(360f - 4 * 20f + 10f, w.spinInterior.localEulerAngles.z);
		Assert.True(w.winPanel.activeSelf && w.winSfx.isPlaying && w.buttonSpin.enabled);
		Assert.False(w.maxSpinText.activeSelf);
		Assert.Equal(("Half-price donut", new Color(1f, 1f, 1f), new Color(0.9f, 0.2f, 0.1f)), (w.winText.text, w.winText.color, w.winCoupon.color));
		Assert.Same(pm.promoList[1].logoSprite, w.winLogo.sprite);
		Assert.Equal(new Dictionary<int, int> { [1] = 1 }, pm.GetUserCoupons());
	}

	[Fact]
	public void WheelLosesAndIgnoresASecondSpin() {
		ClearCoupons();
		PromoWheel w = Spin(2);
		Engine.Run(1f);
		// A second Spin while the first is still turning is expected to change nothing: the wheel
		// still ends at 360 - 40 + 10 = 330.
		w.Spin();
		Engine.Run(6.1f);
		Assert.Equal(360f - 2 * 20f + 10f, w.spinInterior.localEulerAngles.z);
		Assert.True(w.losePanel.activeSelf && w.loseSfx.isPlaying);
		Assert.False(w.winPanel.activeSelf);
		Assert.Equal(0, pm.GetUserCouponsCount());
	}

	[Fact]
	public void DisablingTheWheelMidSpinLetsItSpinAgain() {
		PromoWheel w = Spin(2);
		Engine.Run(1f);
		// In the stub, deactivating calls Disabled on each enabled behaviour, dropping its
		// coroutines and calling OnDisable; a fresh spin is expected to work afterwards.
		w.gameObject.SetActive(false);
		w.gameObject.SetActive(true);
		w.targetSector = 4;
		w.Spin();
		Engine.Run(7.1f);
		Assert.True(w.winPanel.activeSelf);
		Assert.False(w.losePanel.activeSelf);
	}

	[Fact]
	public void WheelOnlyLandsOnLoseSectorsFromFiveCoupons() {
		ClearCoupons();
		for (int i = 0; i < 5; i++) {
			pm.WinPromo(0);
		}
		PromoWheel w = Program.MakeWheel(pm);
		for (int spin = 0; spin < 5; spin++) {
			w.Spin();
			Engine.Run(7.1f);
			// Sectors whose index % 3 == 2 are the lose sectors (2, 5, 8, ...), so with five
			// coupons every landing is expected to lose.
			Assert.Equal(2, w.targetSector % 3);
			Assert.True(w.maxSpinText.activeSelf);
		}
	}

	[Fact]
	public void PointerNamesTheSectorsItPassesAndEndsOnTheTarget() {
		PromoWheel w = Spin(9);
		for (int i = 0; i < w.sectors.Count; i++) {
			w.sectors[i].promoName = "Sector " + i;
		}
		HashSet<string> shown = new HashSet<string>();
		// 71 runs of 0.1 s (five 0.02 s frames each) add up to the 7.1 s spin, sampling the
		// pointer text once per run.
		for (int i = 0; i < 71; i++) {
			Engine.Run(0.1f);
			shown.Add(w.currentText.text);
		}
		Assert.True(shown.Count > 5);
		Assert.Equal("Sector 9", w.currentText.text);
	}

	[Fact]
	public void VideoPanelPreparesThenWaitsOrPlaysByItself() {
		VideoUI v = Program.MakeVideo(clip, true);
		VideoUI auto = Program.MakeVideo(clip, false);
		VideoUI missing = Program.MakeVideo("missing.mp4", true);
		Engine.Run(1f);
		VideoPlayer player = v.GetComponent<VideoPlayer>();
		Assert.True(player.isPrepared && v.playButton.gameObject.activeSelf);
		Assert.False(player.isPlaying);
		Assert.NotNull(player.texture);
		Assert.Same(player.texture, v.GetComponent<RawImage>().texture);
		Assert.True(auto.GetComponent<VideoPlayer>().isPlaying);
		Assert.False(missing.GetComponent<VideoPlayer>().isPrepared || missing.playButton.gameObject.activeSelf);
	}

	[Fact]
	public void VideoFinishesOnceAfterPlaybackAndToggles() {
		VideoUI v = Program.MakeVideo(clip, true);
		Engine.Run(0.1f);
		VideoPlayer player = v.GetComponent<VideoPlayer>();
		int finished = 0;
		v.videoFinished.AddListener(() => finished++);
		v.Play();
		Engine.Run(1f);
		Assert.Equal(0, finished);
		// The total of 4 s passes the stub's 3 s length, so playback stops and rewinds;
		// videoFinished is expected to fire exactly once.
		Engine.Run(3f);
		Assert.Equal(1, finished);
		v.TogglePlay();
		Engine.Run(1f);
		Assert.True(player.isPlaying);
		v.TogglePlay();
		Assert.False(player.isPlaying);
		v.TogglePlay();
		Assert.True(player.isPlaying);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void ClickWheelTurnsOnceAfterTheMouseIsHeld() {
		WheelGameManager g = Program.MakeClickWheel();
		g.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		Engine.Run(0.5f);
		Assert.Equal(30f, g.transform.eulerAngles.z);
		Input.heldButtons[0] = true;
		Engine.Run(2f * g.turntime);
		Input.heldButtons[0] = false;
		Assert.Equal(30f + g.maxAngle, g.transform.eulerAngles.z);
	}

	[Fact]
	public void QuadEaseInOutSpeedsUpThenSlowsDown() {
		// Worked with b = 10, c = 4, d = 2: t = 0.5 gives 2 * 0.25 + 10 = 10.5; t = 1.5 becomes
		// 0.5 after subtracting one, giving -2 * (0.5 * -1.5 - 1) + 10 = 13.5.
		Assert.Equal(new[] { 10f, 10.5f, 12f, 13.5f, 14f }, new[] { 0f, 0.5f, 1f, 1.5f, 2f }.Select(t => Easing.QuadEaseInOut(t, 10f, 4f, 2f)));
	}
}
