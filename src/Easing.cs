public static class Easing {
	/// <summary>
	/// Quadratic ease-in-out of time t over duration d, from b by change c: speeds up to b + c/2 at
	/// d/2, then slows down to b + c at d.
	/// </summary>
	public static float QuadEaseInOut(float t, float b, float c, float d) {
		t /= d / 2f;
		if (t < 1f) {
			return c / 2f * t * t + b;
		}
		t -= 1f;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}
}
