/*
 * Drives the intro menu through Play's device commands and checks the shared TempPlayerManager.tPM
 * settings, the menu's audio volumes and which images the screen lists as hidden. The third test
 * goes to map01 and comes back, so the settings made before a battle must survive that round trip.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_ADifficultyButtonStartsMap01WithThatDifficulty()
	{
		Play play = new Play("IntroMenu").Do("click D3", "wait 1");
		Assert.Equal("map01", Application.loadedLevelName);
		// Button D3 maps to difficulty level 2.
		Assert.Equal(2, TempPlayerManager.tPM.diffLevel);
		play.NoErrors();
	}

	[Fact]
	public void J2_MenuTogglesSwitchSoundMusicAndPseudoRandomWaves()
	{
		Play play = new Play("IntroMenu");
		MenuManager menu = Play.Find<MenuManager>("Canvas");
		play.Do("click SFXButton", "click MusicButton", "click PseudoButton");
		Assert.False(TempPlayerManager.tPM.sfxOn);
		Assert.False(TempPlayerManager.tPM.musicOn);
		Assert.False(TempPlayerManager.tPM.pseudoRandom);
		Assert.Equal(0f, menu.buttonClick.volume);
		Assert.Equal(0f, menu.OST.volume);
		Assert.Contains("hidden images: PseudoActive", play.Screen());
		play.Do("click SFXButton", "click MusicButton", "click PseudoButton");
		Assert.True(TempPlayerManager.tPM.sfxOn && TempPlayerManager.tPM.musicOn && TempPlayerManager.tPM.pseudoRandom);
		Assert.Equal(1f, menu.OST.volume);
		Assert.Contains("hidden images: SFXX, MusicX\n", play.Screen().Replace("\r", ""));
		play.NoErrors();
	}

	[Fact]
	public void BackInTheMenuTheMarksFollowTheSettingsAndOneMusicPlays()
	{
		// Pseudo-random waves are turned off first, so the returned menu has to rebuild that mark
		// from the saved settings rather than show its default.
		Play play = new Play("IntroMenu").Do("click PseudoButton", "click D1", "wait 3", "click Settings", "click Leave", "click ConfirmLeave", "wait 3");
		Assert.Equal("IntroMenu", Application.loadedLevelName);
		Assert.Contains("hidden images: PseudoActive, SFXX, MusicX", play.Screen());
		Assert.Single(UnityEngine.Host.Objects(), o => o.name == "OST");
		play.NoErrors();
	}
}
