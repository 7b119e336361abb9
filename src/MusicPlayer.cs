/*
 * Plays background music through one persistent, automatically created player that holds one
 * AudioSource per clip found under the Resources folder Music. Init must run before any playback
 * call, since it fills the source and volume tables that every other method indexes by clip name.
 * PlayMusic switches tracks at once, while FadeOutFadeIn hands the switch to a coroutine, started
 * through AsyncManager, that fades the current track out and the new one in. Requests made during
 * a fade are held in a one-entry queue and started when the fade ends or, failing that, from
 * Update. Stop and disabling clear the current track, the queue and the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicPlayer : MonoBehaviour
{
		public static MusicPlayer Instance { get; private set; }

		#region Music Player

		private bool _enabled = true;
		/// <summary>
		/// Setting false stops the current track and any fade before the flag changes. Setting true
		/// restarts nothing; playback resumes only with the next play call.
		/// </summary>
		public bool Enabled {
				get { return _enabled; }
				set { 
						if (value == false) {
								Stop ();
								if (mCurrentFadeCoroutine != null) {
										mCurrentFadeCoroutine.Stop ();
								}
						}
						_enabled = value;
				}
		}
		#endregion

		#region Constants

		private const float DEFAULT_VOLUME = 1.0f;

		private const float DEFAULT_FADE_TIME = 1.0f;

		#endregion

		#region Init

		private bool mInitialized = false;

		/// <summary>
		/// Creates the single host object the first time the type is used, and Awake then keeps it
		/// alive across scene loads.
		/// </summary>
		static MusicPlayer ()
		{
				Instance = new GameObject ("MusicPlayer").AddComponent<MusicPlayer> ();
		}

		void Awake ()
		{
				DontDestroyOnLoad (this);
		}

		/// <summary>
		/// Each clip gets its own AudioSource keyed by clip name, so two clips with the same name
		/// make Add throw. Every clip starts at full volume.
		/// </summary>
		public void Init (MusicPlayerInitData initData)
		{
				var loadedMusic = Resources.LoadAll ("Music");

				var allAudioClips = loadedMusic.Select (obj => obj as AudioClip).ToArray ();

				allAudioClips.ForEach (clip => {
						var source = gameObject.AddComponent<AudioSource> ();
						source.clip = clip;
						source.playOnAwake = false;
						mAudioSources.Add (clip.name, source);
						mMaxVolumes [clip.name] = DEFAULT_VOLUME;
				});

				// Overrides are written with the indexer, so they replace defaults and may also
				// add names that have no loaded clip.
				initData.GetChangedVolumesSoundsList().ForEach (changedVolume => mMaxVolumes [changedVolume.Key] = changedVolume.Value);

				mInitialized = true;
		}
		#endregion

		#region API Fields
		/// <summary>
		/// Holds at most one pending track, because every add clears the list first.
		/// </summary>
		private List<string> mMusicIDQueue = new List<string>();
		private Dictionary<string, float> mMaxVolumes = new Dictionary<string, float>();
		private Dictionary<string, AudioSource> mAudioSources = new Dictionary<string, AudioSource>();
		/// <summary>
		/// True from the start of a fade until its fade-in ends; while set, new fade requests only
		/// go into the queue.
		/// </summary>
		private bool mIsFading = false;
		private string mCurrentlyPlayingMusicID;
		/// <summary>
		/// Kept so Stop and the Enabled setter can end a running fade through AsyncManager.
		/// </summary>
		private Coroutine mCurrentFadeCoroutine = null;
		#endregion

		#region Private Methods

		private void SetNewMusic (string newMusicID)
		{
				mCurrentlyPlayingMusicID = newMusicID;
		}

		#endregion

		#region API Methods

		/// <summary>
		/// Asking again for the track already current only updates its loop flag and does not
		/// restart it. Switching calls Stop first, which also drops any queued request and the
		/// running fade.
		/// </summary>
		public void PlayMusic (string newMusicID, bool loop = true)
		{
				RunAssertions ();

				if (!Enabled) {
						return;
				}

				if (newMusicID != mCurrentlyPlayingMusicID) {
						if (mCurrentlyPlayingMusicID != null && mAudioSources [mCurrentlyPlayingMusicID] != null) {
								Stop ();
						}
						SetNewMusic (newMusicID);
						mAudioSources [mCurrentlyPlayingMusicID].loop = loop;
						// Volume is reset to the clip's maximum, because a fade may have left the
						// source quieter.
						mAudioSources [mCurrentlyPlayingMusicID].volume = mMaxVolumes [mCurrentlyPlayingMusicID];
						mAudioSources [mCurrentlyPlayingMusicID].Play ();
				} else {
						mAudioSources [mCurrentlyPlayingMusicID].loop = loop;
				}
		}

		/// <summary>
		/// A fade starts only when none is running and nothing is queued; otherwise the request
		/// replaces whatever is queued. For example, during a fade from A to B, requesting C and
		/// then D leaves only D, which starts when the fade ends.
		/// </summary>
		public void FadeOutFadeIn (string newMusicID, bool loop = true, float outTimer = DEFAULT_FADE_TIME, float inTimer = DEFAULT_FADE_TIME)
		{
				RunAssertions ();

				if (!Enabled) {
						return;
				}

				if (!mIsFading && mMusicIDQueue.Count == 0) {
						if (newMusicID != mCurrentlyPlayingMusicID) {
								mIsFading = true;
								mCurrentFadeCoroutine = this.Execute<string, bool, float, float> (InternalFadeOutFadeIn, newMusicID, loop, outTimer, inTimer);
						} else {
								mAudioSources [mCurrentlyPlayingMusicID].loop = loop;
						}
				} else {
						mMusicIDQueue.Clear();
						mMusicIDQueue.Add (newMusicID);
				}
		}

		/// <summary>
		/// Each fade advances i by deltaTime divided by its duration per frame, so a one-second
		/// fade at 60 frames per second steps about 0.0167 per frame and lasts about 60 frames.
		/// Mathf.Lerp clamps i to the range 0 to 1.
		/// </summary>
		private IEnumerator InternalFadeOutFadeIn (string newMusicID, bool loop, float outTimer, float inTimer)
		{
				// The outgoing source gets this level back after it stops, so a later replay does
				// not start silent. With no music current, as before the first track or after Stop,
				// there is nothing to fade out.
				float startLevel = mCurrentlyPlayingMusicID != null ? mAudioSources [mCurrentlyPlayingMusicID].volume : 0.0f;
				float endLevel = 0.0f;
				float i = 0.0f;
				float step = 1.0f / outTimer;

				// The fade-out also ends early if Stop clears the current track mid-fade.
				while (mCurrentlyPlayingMusicID != null && i <= 1.0f) {
						i += step * Time.deltaTime;
						mAudioSources [mCurrentlyPlayingMusicID].volume = Mathf.Lerp (startLevel, endLevel, i);
						yield return null;
				}

				if (mCurrentlyPlayingMusicID != null) {
						mAudioSources [mCurrentlyPlayingMusicID].Stop ();
						mAudioSources [mCurrentlyPlayingMusicID].volume = startLevel;
				}
				
				// The switch happens only after the old source has stopped, so the two tracks
				// never overlap.
				SetNewMusic (newMusicID);
				mAudioSources [mCurrentlyPlayingMusicID].loop = loop;

				startLevel = 0.0f;
				endLevel = mMaxVolumes [mCurrentlyPlayingMusicID];
				i = 0;
				step = 1.0f / inTimer;

				// The new source starts silent, so the first frame does not play at full level.
				mAudioSources [mCurrentlyPlayingMusicID].volume = 0.0f;
				mAudioSources [mCurrentlyPlayingMusicID].Play ();

				while (i <= 1.0f) {
						i += step * Time.deltaTime;
						mAudioSources [mCurrentlyPlayingMusicID].volume = Mathf.Lerp (startLevel, endLevel, i);
						yield return null;
				}
				
				mAudioSources [mCurrentlyPlayingMusicID].volume = endLevel;
				// mIsFading is cleared before the queue is checked, so the call below starts a new
				// fade instead of queuing the track again.
				mIsFading = false;
				if (mMusicIDQueue.Count > 0)
				{
						string queuedMusicID = mMusicIDQueue[0];
						mMusicIDQueue.Clear();
						// The queued track always loops and reuses this fade's timers. The queue
						// was cleared first, so FadeOutFadeIn sees it as empty.
						FadeOutFadeIn(queuedMusicID, true, outTimer, inTimer);
				}
		}

		/// <summary>
		/// Starts a queued request whenever no fade is running, such as one queued while mIsFading
		/// was false, using the default fade times.
		/// </summary>
		void Update()
		{
				if (!mIsFading && mMusicIDQueue.Count > 0) {
						string queuedMusicID = mMusicIDQueue [0];
						mMusicIDQueue.Clear ();
						FadeOutFadeIn (queuedMusicID, true, DEFAULT_FADE_TIME, DEFAULT_FADE_TIME);
				}		
		}

		public void Pause ()
		{
				RunAssertions ();
				if (mCurrentlyPlayingMusicID != null && mAudioSources [mCurrentlyPlayingMusicID] != null) {
						mAudioSources [mCurrentlyPlayingMusicID].Pause ();
				}
		}

		public void Resume ()
		{
				RunAssertions ();
				if (mCurrentlyPlayingMusicID != null && mAudioSources [mCurrentlyPlayingMusicID] != null) {
						mAudioSources [mCurrentlyPlayingMusicID].Play ();
				}
		}

		/// <summary>
		/// Clears every piece of playback state. A fade handle that has already finished matches no
		/// AsyncManager entry, so stopping it again does nothing.
		/// </summary>
		public void Stop ()
		{
				RunAssertions ();
				if (mCurrentlyPlayingMusicID != null && mAudioSources [mCurrentlyPlayingMusicID] != null) {
						mAudioSources [mCurrentlyPlayingMusicID].Stop ();
				}
				mIsFading = false;
				mMusicIDQueue = new List<string>();
				mCurrentlyPlayingMusicID = null;
				if (mCurrentFadeCoroutine != null) {
						mCurrentFadeCoroutine.Stop ();
				}
		}
		#endregion

		#region Design By Contract

		private void RunAssertions ()
		{
		}

		#endregion
}

/// <summary>
/// Carries per-clip maximum volume overrides into MusicPlayer.Init. Add throws if the same clip
/// name is given twice.
/// </summary>
public class MusicPlayerInitData
{
		private Dictionary<string, float> ChangedVolumesSoundsList = new Dictionary<string, float>();

		/// <summary>
		/// Returns the stored dictionary itself, so changes made by the caller affect later Init
		/// calls.
		/// </summary>
		public Dictionary<string, float> GetChangedVolumesSoundsList()
		{
				return ChangedVolumesSoundsList;
		}

		public void AddChangedVolumes(params KeyValuePair<string, float>[] keyValuePairs)
		{
				for (int i = 0; i < keyValuePairs.Length; i++) {
						ChangedVolumesSoundsList.Add(keyValuePairs[i].Key, keyValuePairs[i].Value);
				}
		}
}
