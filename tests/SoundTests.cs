/*
 * Follows the music across Menu, level 0 and level 5. Levels play levelMusic. A boss level starts
 * bossMusic on specialTrack while the level track's volume falls and then stops. Going back to the
 * menu clears specialTrack.
 */
using UnityEngine;
using Xunit;

/// <summary>The sounds of the screens and levels.</summary>
public class SoundTests
{
	[Fact]
	public void MusicFollowsTheScreenAndABossTrackFadesTheLevelMusicOut()
	{
		Phone phone = new Phone();
		Assert.Contains("sound menuMusic", phone.Start("press newGameButton", "press normalGameButton"));
		SoundManager sounds = SoundManager.soundManager;
		Assert.Contains("sound levelMusic", phone.Do("load ScrollingLevel 0"));
		Assert.Equal("levelMusic", sounds.musicTracks.audio.clip.name);
		Assert.True(sounds.musicTracks.audio.isPlaying);
		Assert.Contains("sound bossMusic", phone.Do("load ScrollingLevel 5"));
		float volume = sounds.musicTracks.audio.volume;
		phone.Do("wait 0.2");
		Assert.True(sounds.musicTracks.audio.volume < volume);
		Assert.True(sounds.musicTracks.audio.isPlaying);
		phone.Do("wait 0.5");
		Assert.False(sounds.musicTracks.audio.isPlaying);
		Assert.True(sounds.specialTrack.audio.isPlaying);
		Assert.Contains("sound menuMusic", phone.Do("key T", "wait 2", "press menuButton"));
		Assert.Null(sounds.specialTrack);
	}
}
