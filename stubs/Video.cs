// A plain stand-in for the Unity engine's video player, with no decoder: a url that names an existing
// file prepares at once, and playback lasts Length (3) seconds of frame time, then ends by itself.
namespace UnityEngine.Video {
	public enum VideoSource { VideoClip, Url }
	public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

	public class VideoClip : Object { }

	public class VideoPlayer : Behaviour {
		public const double Length = 3;

		public bool playOnAwake = true;
		public VideoSource source;
		public string url;
		public VideoAudioOutputMode audioOutputMode;
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public double time { get; private set; }
		public Texture texture { get; private set; }

		public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

		public void Prepare() {
			if (System.IO.File.Exists(url)) {
				isPrepared = true;
				texture = new Texture();
			}
		}

		public void Play() { isPlaying = isPrepared; }
		public void Pause() { isPlaying = false; }

		internal override void Tick() {
			if (isPlaying && (time += Time.deltaTime) >= Length) {
				Stop();
			}
		}

		// Disabling the player stops it and rewinds, as does the end of playback.
		internal override void Disabled() { Stop(); }

		void Stop() {
			isPlaying = false;
			time = 0;
		}
	}
}
