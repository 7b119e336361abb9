using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AudioTests
{
	public AudioTests(GameFixture game)
	{
	}

	static AudioSource[] Sources(Component player, string clip)
	{
		return player.GetComponents<AudioSource>().Where(s => s.clip.name == clip).ToArray();
	}

	[Fact]
	public void TheStartLoadsEveryClipWithItsVolumeAndPlaysWhenUnmuted()
	{
		SoundEffectsPlayer sounds = SoundEffectsPlayer.Instance;
		bool enabled = sounds.Enabled;
		try
		{
			Assert.Equal(Resources.LoadAll("SoundEffects").Length, sounds.GetComponents<AudioSource>().Length);
			AudioSource button = Sources(sounds, "sfx-botao-generico").Single();
			Assert.Equal(0.7f, button.volume);
			Assert.Equal(1f, Sources(sounds, "sfx-gameplay-grid-vai-embora").Single().volume);

			int shots = button.OneShots;
			sounds.Unmute();
			sounds.Play("sfx-botao-generico");
			Assert.Equal(shots + 1, button.OneShots);
			sounds.Mute();
			sounds.Play("sfx-botao-generico");
			Assert.Equal(shots + 1, button.OneShots);
		}
		finally
		{
			if (enabled)
				sounds.Unmute();
			else
				sounds.Mute();
		}

		MusicPlayer music = MusicPlayer.Instance;
		AudioSource gameplay = Sources(music, "BGM-gameplay").Single();
		bool playing = gameplay.isPlaying;
		music.PlayMusic("BGM-gameplay");
		Assert.True(gameplay.isPlaying && gameplay.loop);
		Assert.Equal(0.85f, gameplay.volume);
		music.Stop();
		Assert.False(gameplay.isPlaying);
		if (playing)
			music.PlayMusic("BGM-gameplay");
	}

	/// <summary>
	/// A volume above 1 lowers every volume by it; a limited sound plays on three sources and, when
	/// all are busy, restarts the one furthest into its clip; loops do not stack; Stop and disabling
	/// stop sounds where muting does not; in stop-all mode a higher priority wins.
	/// </summary>
	[Fact]
	public void VolumesLimitsLoopsStopsAndPrioritiesFollowTheInitData()
	{
		var sounds = new GameObject("Sound Check").AddComponent<SoundEffectsPlayer>();
		var data = new SoundEffectsPlayerInitData();
		data.AddLimitedConcurrentSounds("sfx-botao-generico");
		data.AddChangedVolumes(new KeyValuePair<string, float>("sfx-ui-load-in", 0.5f), new KeyValuePair<string, float>("sfx-ui-load-out", 2f));
		sounds.Init(data);

		Assert.Equal(0.25f, Sources(sounds, "sfx-ui-load-in")[0].volume);
		Assert.Equal(1f, Sources(sounds, "sfx-ui-load-out")[0].volume);
		AudioSource[] limited = Sources(sounds, "sfx-botao-generico");
		Assert.Equal(0.5f, limited[0].volume);
		Assert.Equal(3, limited.Length);

		for (int i = 0; i < 3; i++)
			sounds.Play("sfx-botao-generico");
		Assert.All(limited, s => Assert.True(s.isPlaying));
		limited[0].time = 1;
		limited[1].time = 2;
		limited[2].time = 0.5f;
		sounds.Play("sfx-botao-generico");
		Assert.Equal(new[] { 1f, 0f, 0.5f }, limited.Select(s => s.time));
		Assert.All(limited, s => Assert.Equal(0, s.OneShots));

		AudioSource loop = Sources(sounds, "sfx-ui-load-in")[0];
		sounds.Play("sfx-ui-load-in", true);
		loop.time = 3;
		sounds.Play("sfx-ui-load-in", true);
		Assert.True(loop.isPlaying && loop.loop);
		Assert.Equal(3, loop.time);
		sounds.Stop("sfx-ui-load-in");
		Assert.False(loop.isPlaying);

		sounds.Play("sfx-ui-load-in", true);
		sounds.Mute();
		Assert.True(loop.isPlaying);
		sounds.Unmute();
		sounds.Enabled = false;
		Assert.False(loop.isPlaying);
		Object.Destroy(sounds.gameObject);

		sounds = new GameObject("Priority Check").AddComponent<SoundEffectsPlayer>();
		data = new SoundEffectsPlayerInitData { StopAllOnPlay = true };
		data.AddChangedPriorities(new KeyValuePair<string, int>("sfx-ui-load-in", 1));
		sounds.Init(data);
		AudioSource low = Sources(sounds, "sfx-ui-load-out")[0], high = Sources(sounds, "sfx-ui-load-in")[0];
		sounds.Play("sfx-ui-load-out");
		sounds.Play("sfx-ui-load-in");
		Assert.True(high.isPlaying && !low.isPlaying);
		sounds.Play("sfx-ui-load-out");
		Assert.False(low.isPlaying);
		Object.Destroy(sounds.gameObject);
	}

	/// <summary>
	/// A music player with a second track, made for it.
	/// </summary>
	static MusicPlayer TwoTracks(out AudioSource first, out AudioSource second)
	{
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Music", "BGM-fade-check.wav");
		File.WriteAllBytes(file, new byte[0]);
		var music = new GameObject("Music Check").AddComponent<MusicPlayer>();
		try
		{
			var data = new MusicPlayerInitData();
			data.AddChangedVolumes(new KeyValuePair<string, float>("BGM-gameplay", 0.8f));
			music.Init(data);
		}
		finally
		{
			File.Delete(file);
		}
		first = Sources(music, "BGM-gameplay").Single();
		second = Sources(music, "BGM-fade-check").Single();
		music.PlayMusic("BGM-gameplay");
		return music;
	}

	/// <summary>
	/// Asking for the playing track again does not restart it; a fade lowers the track, stops it with
	/// its volume restored and raises the new one; a request during the fade waits and plays after it;
	/// Stop during a fade silences both.
	/// </summary>
	[Fact]
	public void MusicFadesFromTrackToTrackAndQueuesTheRequestMadeDuringAFade()
	{
		MusicPlayer music = TwoTracks(out AudioSource first, out AudioSource second);
		first.time = 3;
		music.PlayMusic("BGM-gameplay", false);
		Assert.Equal(3, first.time);
		Assert.False(first.loop);

		music.FadeOutFadeIn("BGM-fade-check");
		Engine.Run(0.5f);
		Assert.InRange(first.volume, 0.3f, 0.5f);
		music.FadeOutFadeIn("BGM-gameplay");
		Engine.Run(0.6f);
		Assert.False(first.isPlaying);
		Assert.Equal(0.8f, first.volume);
		Assert.True(second.isPlaying);
		Assert.InRange(second.volume, 0.01f, 0.2f);

		Engine.Run(3.5f);
		Assert.True(first.isPlaying);
		Assert.Equal(0.8f, first.volume);
		Assert.False(second.isPlaying);
		Assert.Equal(1f, second.volume);

		music.FadeOutFadeIn("BGM-fade-check");
		Engine.Run(0.3f);
		music.Stop();
		Engine.Run(2f);
		Assert.False(first.isPlaying || second.isPlaying);

		// with no track playing after Stop, a fade only raises the new one
		music.FadeOutFadeIn("BGM-fade-check");
		Engine.Run(1.5f);
		Assert.True(second.isPlaying);
		Assert.Equal(1f, second.volume);
		Object.Destroy(music.gameObject);
	}

	[Fact]
	public void AFadeTakesTheTimesItIsGiven()
	{
		MusicPlayer music = TwoTracks(out AudioSource first, out AudioSource second);
		try
		{
			music.FadeOutFadeIn("BGM-fade-check", true, 0.5f, 0.5f);
			Engine.Run(0.6f);
			Assert.False(first.isPlaying);
			Engine.Run(0.5f);
			Assert.Equal(1f, second.volume);
		}
		finally
		{
			Object.Destroy(music.gameObject);
		}
	}
}
