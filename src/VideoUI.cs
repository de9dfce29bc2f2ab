/*
 * Plays a video from a URL into a RawImage and sends its sound through the attached AudioSource.
 * Start gets the components and runs PlayVideo, which prepares the stream, assigns the texture and
 * then either shows the play button or starts playing at once. PlayRoutine restarts playback and
 * fires videoFinished once the video has started and then stopped.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Events;

[RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(RawImage))]
public class VideoUI : MonoBehaviour {
	RawImage image;

	public VideoClip videoToPlay;
	
	public string videoURL;
	
	VideoPlayer videoPlayer;
	VideoSource videoSource;

	AudioSource audioSource;

	public Button playButton;

	public UnityEvent videoFinished;

	void Start () {
		// Keeps playback running when the application loses focus.
		Application.runInBackground = true;

		if (playButton != null) {
			playButton.gameObject.SetActive (false);
		}

		image = GetComponent<RawImage> ();

		videoPlayer = GetComponent<VideoPlayer> ();
		audioSource = GetComponent<AudioSource> ();

		StartCoroutine ("PlayVideo");
	}

	public void TogglePlay() {
		if (!videoPlayer.isPlaying) {
			Debug.Log ("Toggle Play Video");
			videoPlayer.Play ();
			audioSource.Play ();
		} else {
			Debug.Log ("Toggle Pause Video");
			videoPlayer.Pause ();
			audioSource.Pause ();
		}
	}

	public void Play() {
		StartCoroutine ("PlayRoutine");
	}

	public IEnumerator PlayRoutine() {
		Debug.Log ("Play Video");

		//Reset
		videoPlayer.enabled = false;
		// Turning the player off and on again resets it before the next play.
		videoPlayer.enabled = true;
		
		videoPlayer.Play ();
		audioSource.Play ();


		// Waits for playback to begin first; without this the next loop could exit at once and
		// fire videoFinished right away.
		while (!videoPlayer.isPlaying) {
			yield return new WaitForEndOfFrame ();
		}

		while (videoPlayer.isPlaying) {
			yield return new WaitForEndOfFrame ();
		}

		Debug.Log ("Play Video Finished");
		videoFinished.Invoke ();
	}

	public void Pause() {
		Debug.Log ("Pause Video");
		videoPlayer.Pause ();
		audioSource.Pause ();
	}

	IEnumerator PlayVideo() {
		videoPlayer.playOnAwake = false;
		audioSource.playOnAwake = false;
		audioSource.Pause ();

		videoPlayer.source = VideoSource.Url;
		videoPlayer.url = this.videoURL;

		videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
		videoPlayer.EnableAudioTrack (0, true);
		videoPlayer.SetTargetAudioSource (0, audioSource);

		videoPlayer.Prepare();
		while (!videoPlayer.isPrepared) {
			yield return new WaitForEndOfFrame();
		}

		Debug.Log ("Done Preparing Video");

		// The texture is assigned only after preparation has finished.
		image.texture = videoPlayer.texture;

		Debug.Log ("Video Ready");

		// With a play button, playback waits for the user; without one, it starts at once and logs
		// the elapsed seconds each frame.
		if (playButton != null) {
			playButton.gameObject.SetActive (true);
		}
		else {
			Debug.Log ("AutoPlay Video");

			videoPlayer.Play ();
			audioSource.Play ();

			while (videoPlayer.isPlaying) {
				Debug.LogWarning("Video Time: " + Mathf.FloorToInt((float)videoPlayer.time));
				yield return new WaitForEndOfFrame ();
			}
		}
	}

	void Update () {
		
	}
}
