/*
 * Plays sound effects through one persistent, automatically created player that holds AudioSources
 * for each clip found under Resources SoundEffects. Init must run before any playback; it reads
 * volume, priority and concurrency settings from SoundEffectsPlayerInitData, scales every volume
 * and gives each listed limited sound three sources. Each play request sets loop and pitch on all
 * sources of its key and then takes one of four paths: a priority contest when StopAllOnPlay is
 * set, a single restart-free play for loops, a round over the three sources for limited sounds, or
 * an overlapping one-shot otherwise. Disabling or muting blocks new plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundEffectsPlayer : MonoBehaviour
{
		public static SoundEffectsPlayer Instance { get; private set; }

		private bool _enabled = true;
		/// <summary>
		/// StopAll returns early when disabled, so it must run while _enabled is still true; that
		/// is why the flag is written after the call.
		/// </summary>
		public bool Enabled {
				get { return _enabled; }
				set { 
						if (value == false) {
								StopAll ();
						}
						_enabled = value;
				}
		}

		#region Constants

		private static readonly string DIR = "SoundEffects";

		/// <summary>
		/// The number of sources each limited sound gets; Init adds this many minus one to the one
		/// every clip already has.
		/// </summary>
		private const int LIMITED_CONCURRENT_SOUNDS_LIMIT = 3;

		private const float DEFAULT_VOLUME = 1.0f;

		private const int DEFAULT_PRIORITY = 0;

		#endregion

		#region Init

		private bool mInitialized = false;
		/// <summary>
		/// When true, InternalPlay uses the priority contest instead of the other play paths.
		/// </summary>
		private bool mStopAllOnPlay;

		static SoundEffectsPlayer ()
		{
				Instance = new GameObject ("SoundEffectsPlayer").AddComponent<SoundEffectsPlayer> ();
		}

		void Awake ()
		{
				DontDestroyOnLoad (this);
		}

		public void Init (SoundEffectsPlayerInitData initData)
		{
				mStopAllOnPlay = initData.StopAllOnPlay;

				var loadedEffects = Resources.LoadAll (DIR);

				var allAudioClips = loadedEffects.Select (obj => obj as AudioClip).ToArray ();

				allAudioClips.ForEach (clip => {
						var source = gameObject.AddComponent<AudioSource> ();
						source.clip = clip;
						mAudioSources.Add (clip.name, new List<AudioSource>{ source });
						mVolumes [clip.name] = DEFAULT_VOLUME;
						mPriorities [clip.name] = DEFAULT_PRIORITY;
				});
				
				// The divisor becomes the largest override above 1, or stays 1. For overrides 0.5,
				// 2.0 and 1.5 the divisor ends at 2.0, so the final volumes are 0.25, 1.0, 0.75
				// and 0.5 for clips left at the default.
				var globalVolumeDivisor = 1.0f;
				
				var volumes = initData.GetChangedVolumesSoundsList();

				for (int i = 0; i < volumes.Count; i++)
				{
						// The warning is logged only when a value beats the current divisor, so in
						// that example 1.5 logs nothing.
						if (volumes.ElementAt(i).Value.CompareTo(globalVolumeDivisor) > 0)
						{
								Debug.LogWarning("Setting a sound volume higher than 1 in Unity will make the overall volume of the game lower. Ask the sound engineer to raise the volume of the audio file itself.");
								
								globalVolumeDivisor = volumes.ElementAt(i).Value;
						}
				}

				volumes.ForEach(changedVolume => mVolumes[changedVolume.Key] = changedVolume.Value);
				
				initData.GetChangedPrioritiesSoundsList().ForEach(changedPriority => mPriorities[changedPriority.Key] = changedPriority.Value);

				// Stores the init data's list itself. Every listed name must be a loaded clip, or
				// the lookup below throws.
				mLimitedConcurrentSounds = initData.GetLimitedConcurrentSounds();
				
				mLimitedConcurrentSounds.ForEach(limitedSounds => {
						for (int i = 0; i < LIMITED_CONCURRENT_SOUNDS_LIMIT-1; i++) {
								var source = gameObject.AddComponent<AudioSource> ();
								source.clip = mAudioSources[limitedSounds][0].clip;
								mAudioSources[limitedSounds].Add (source);
						}
				});

				// Runs after the extra sources are added, so they get the scaled volume too.
				mAudioSources.ForEach (kvp => kvp.Value.ForEach(source => source.volume = mVolumes[kvp.Key]/globalVolumeDivisor));

				mInitialized = true;
		}
		#endregion

		#region API Fields
		private Dictionary<string, List<AudioSource>> mAudioSources = new Dictionary<string, List<AudioSource>>();
		private Dictionary<string, float> mVolumes = new Dictionary<string, float>();
		private Dictionary<string, int> mPriorities = new Dictionary<string, int>();
		private List<string> mLimitedConcurrentSounds;
		#endregion

		#region API Methods

		public void Play (string key, bool loop = false, bool randomizePitch = false, float minRandomizePitchValue = 0.9f, float maxRandomizePitchValue = 1.1f)
		{
				if (!Enabled) {
						return;
				}

				float pitch = 1.0f;
				if (randomizePitch) {
						// Picks a pitch between the two bounds, for example between 0.9 and 1.1
						// with the defaults.
						pitch = Random.Range (minRandomizePitchValue, maxRandomizePitchValue);
				}

				InternalPlay (key, loop, pitch);
		}
		
		public void PlayRandomAudio(string[] possibleKeys,
		                            bool loop = false,
		                            bool randomizePitch = false,
		                            float minRandomizePitchValue = 0.9f,
		                            float maxRandomizePitchValue = 1.1f)
		{
			if (!Enabled) {
						return;
				}
			
				// The integer overload of Random.Range excludes its upper bound, so the index runs
				// from 0 to Length minus 1.
				var randomIndex = Random.Range(0, possibleKeys.Length);
				
				var key = possibleKeys[randomIndex];
				
				Play(key, loop, randomizePitch, minRandomizePitchValue, maxRandomizePitchValue);
		}

		public void PlaySpecificPitch (string key, float pitch, bool loop = false)
		{
				if (!Enabled) {
						return;
				}

				InternalPlay (key, loop, pitch);
		}

		/// <summary>
		/// Loop and pitch are set on every source of the key, the extra ones of limited sounds
		/// included, before a play path is chosen.
		/// </summary>
		private void InternalPlay (string key, bool loop, float pitch)
		{
				RunAssertions (key);

				mAudioSources [key].ForEach (source => source.loop = loop);

				mAudioSources [key].ForEach (source => source.pitch = pitch);
				// Only the first source of each sound is checked. A playing sound with a lower
				// priority is stopped, while one with equal or higher priority blocks this play.
				// For example, if A with priority 1 is playing and B with priority 2 is requested,
				// A stops and B plays. A sound that is already playing blocks itself, since its
				// priority is not lower than its own.
				if (mStopAllOnPlay) {

						//Hack para leer true de forma funcional
						bool shouldPlay = true;
						mAudioSources.ForEach (kvp => {
								if (kvp.Value [0].isPlaying) {
										if (mPriorities [kvp.Key] < mPriorities [key]) {
												kvp.Value [0].Stop ();
										} else {
												shouldPlay = false;
										}
								}
						});

				if(shouldPlay)
					mAudioSources [key] [0].Play ();

				} else {
						// A looping sound starts only when its first source is idle, so repeated
						// calls do not restart it.
						if (loop) {
								if (!mAudioSources [key] [0].isPlaying) {
										mAudioSources [key] [0].Play ();
								}
						} else {
								// The first idle source plays. If all three are busy, the one
								// furthest into its clip restarts. For example, with times 0.4,
								// 1.2 and 0.8, the source at index 1 restarts.
								if (mLimitedConcurrentSounds.Contains (key)) {
										bool playedOnIdleSource = false;
										float maxTime = 0;
										int maxIndex = 0;
										for (int i = 0; i < LIMITED_CONCURRENT_SOUNDS_LIMIT; i++) {
												if (mAudioSources [key] [i].time > maxTime) {
														maxTime = mAudioSources [key] [i].time;
														maxIndex = i;
												}
												if (!mAudioSources [key] [i].isPlaying) {
														mAudioSources [key] [i].Play ();
														playedOnIdleSource = true;
														break;
												}
										}
										if(!playedOnIdleSource) {
												mAudioSources[key][maxIndex].Play();
										}
								} else {
										// PlayOneShot lets repeated plays overlap on the single
										// source without cutting each other off.
										mAudioSources [key] [0].PlayOneShot (mAudioSources [key] [0].clip);
								}
						}
				}
		}

		/// <summary>
		/// Does nothing while disabled.
		/// </summary>
		public void Stop (string key)
		{
				if (!Enabled) {
						return;
				}

				RunAssertions (key);

				// Every source is stopped, the extra ones of limited sounds too.
				mAudioSources [key].ForEach (source => source.Stop ());
		}

		private void StopAll ()
		{
				if (!Enabled) {
						return;
				}

				mAudioSources.ForEach (kvp => Stop (kvp.Key));
		}
		#endregion

		#region Design By Contract

		private void RunAssertions (string key)
		{
		}


		/// <summary>
		/// Mute and Unmute write the flag directly, bypassing the setter, so sounds already playing
		/// keep going and only new plays are blocked or allowed.
		/// </summary>
		public void Mute() {
				_enabled = false;
		}

		public void Unmute() {
				_enabled = true;
		}
		#endregion
 }

/// <summary>
/// Carries the settings that SoundEffectsPlayer.Init reads. Init stores the list of limited sounds
/// by reference.
/// </summary>
public class SoundEffectsPlayerInitData
{
		public bool StopAllOnPlay;
		
		private List<string> LimitedConcurrentSounds = new List<string>();

		private Dictionary<string, float> ChangedVolumesSoundsList = new Dictionary<string, float>();

		private Dictionary<string, int> ChangedPrioritiesSoundsList = new Dictionary<string, int>();

		public List<string> GetLimitedConcurrentSounds()
		{
				return LimitedConcurrentSounds;
		}

		public Dictionary<string, float> GetChangedVolumesSoundsList()
		{
				return ChangedVolumesSoundsList;
		}

		public Dictionary<string, int> GetChangedPrioritiesSoundsList()
		{
				return ChangedPrioritiesSoundsList;
		}

		/// <summary>
		/// Names are appended without checking for duplicates.
		/// </summary>
		public void AddLimitedConcurrentSounds(params string[] sounds)
		{
				for (int i = 0; i < sounds.Length; i++) {
						LimitedConcurrentSounds.Add(sounds[i]);
				}
		}

		/// <summary>
		/// Add throws if the same clip name is given twice, and so does AddChangedPriorities below.
		/// </summary>
		public void AddChangedVolumes(params KeyValuePair<string, float>[] keyValuePairs)
		{
				for (int i = 0; i < keyValuePairs.Length; i++) {
						ChangedVolumesSoundsList.Add(keyValuePairs[i].Key, keyValuePairs[i].Value);
				}
		}

		public void AddChangedPriorities(params KeyValuePair<string, int>[] keyValuePairs)
		{
				for (int i = 0; i < keyValuePairs.Length; i++) {
						ChangedPrioritiesSoundsList.Add(keyValuePairs[i].Key, keyValuePairs[i].Value);
				}
		}
}
