/*
 * Checks the battle controls on map01 at D1: pause, the speed buttons Sp1 to Sp5 and F-keys, the
 * health-bar and grid toggles, camera zoom and pan, the sound buttons and the cheat chords.
 * Positions takes a snapshot of every BaseEnemy's position, so a pause shows as units that do not
 * move; CameraAt reads the main camera. A selected button is recognised by the Marked colour and
 * an unselected one by white.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KeysTests
{
	static readonly Color Marked = new Color(0, 0.7f, 0, 0.8f);

	static MapManager Map { get { return Play.Find<MapManager>("MapManager"); } }

	static Vector3[] Positions() { return Play.All<BaseEnemy>().Select(b => b.transform.position).ToArray(); }

	static Vector3 CameraAt() { return Camera.main.transform.position; }

	[Fact]
	public void J14_PauseSpeedCameraGridHealthBarsSoundAndCheatKeys()
	{
		Play play = new Play("IntroMenu").Do("click D1", "wait 2", "click TipsPanel/CloseButton", "click StartBattleButton", "wait 300", "click TowerReportPanel/CloseButton", "wait 20");
		play.Do("click PauseButton");
		// Fifty waits while paused leave every unit where it was. After P and ten waits, the units
		// from the snapshot have moved.
		Vector3[] paused = Positions();
		play.Do("wait 50");
		Assert.Equal(paused, Positions());
		Assert.Equal(Marked, Play.Find<Image>("PauseButton").color);
		play.Do("key P", "wait 10");
		Assert.NotEqual(paused, Positions().Take(paused.Length));
		Assert.Equal(Color.white, Play.Find<Image>("PauseButton").color);

		play.Do("click Sp3");
		// Sp3 gives 3x and F5 gives 10x, and the Marked colour moves to the chosen button.
		Assert.Equal(3f, Time.timeScale);
		Assert.Equal(Marked, Play.Find<Image>("Sp3").color);
		Assert.Equal(Color.white, Play.Find<Image>("Sp2").color);
		play.Do("key F5");
		Assert.Equal(10f, Time.timeScale);
		Assert.Equal(Marked, Play.Find<Image>("Sp5").color);
		Assert.Equal(Color.white, Play.Find<Image>("Sp3").color);

		// Shift+H hides the bars at any speed, and units that come later follow the map's switch.
		int before = Play.All<BaseEnemy>().Length;
		play.Do("key LeftShift H", "wait 60");
		// Units spawned during the 60 waits have their bars hidden as well.
		Assert.True(Play.All<BaseEnemy>().Length > before);
		Assert.All(Play.All<BaseEnemy>(), u => Assert.False(u.hbRenderer.enabled));
		play.Do("key F1", "key LeftShift H", "wait 2");
		// F1 gives 0.5x, and a second Shift+H shows every bar again.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.All(Play.All<BaseEnemy>(), u => Assert.True(u.hbRenderer.enabled));

		play.Do("key G");
		Assert.True(Play.Find<SpriteRenderer>("GridMap").enabled);
		play.Do("key G");
		Assert.False(Play.Find<SpriteRenderer>("GridMap").enabled);

		// The scouting has zoomed all out; the wheel zooms in by 15 a notch.
		play.Do(Enumerable.Repeat("scroll 1", 11).ToArray());
		// Scouting leaves the zoom at 410, so 11 notches of 15 give 410 - 165 = 245.
		Assert.Equal(245f, Camera.main.orthographicSize);
		play.Do("key E", "key D", "key W", "mouse 600 330", "press middle");
		// E zooms out one step to 260; the pan keys and the middle press leave the camera at 45,
		// 35.
		Assert.Equal(260f, Camera.main.orthographicSize);
		Assert.Equal(new Vector3(45, 35, -500), CameraAt());
		play.Do("key Q");
		Assert.Equal(245f, Camera.main.orthographicSize);

		SoundsManager sound = Map.soundController;
		play.Do("click SoundButton", "key KeypadMinus");
		// With sound off, SFX volume is 0 and KeypadMinus lowers music to 0.3.
		Assert.Equal(0f, sound.SFXVolume);
		Assert.Equal(0.3f, sound.OSTVolume, 3);
		Assert.Contains("hidden images: musicX\n", play.Screen().Replace("\r", ""));
		play.Do("click SoundButton", "click MusicButton", "key KeypadMinus");
		Assert.Equal(0.6f, sound.SFXVolume, 3);
		Assert.Equal(0f, sound.OST.volume);
		Assert.Contains("hidden images: soundX\n", play.Screen().Replace("\r", ""));

		play.Do("key LeftControl LeftShift T");
		// The cheat chord adds 10000 to the 300 starting gold and turns on ThorMode; the Z chord
		// opens the victory panel.
		Assert.Equal(10300, Map.gold);
		Assert.True(Map.ThorMode);
		Assert.Contains("CastleHealthVal: ThorMode", play.Screen());
		play.Do("key LeftControl LeftShift Z");
		Assert.Contains("WinPanel/Title: Victory!", play.Screen());
		play.NoErrors();
	}

	[Fact]
	public void TheZoomStaysBetween80And410AndThePanLimitNarrowsToTheCentreAtTheWidest()
	{
		Play play = new Play("IntroMenu").Do("click D1", "wait 2");
		play.Do(Enumerable.Repeat("scroll -1", 12).ToArray());
		// Twelve notches out stop at the 410 cap.
		Assert.Equal(410f, Camera.main.orthographicSize);
		play.Do("key D", "key W", "mouse 600 330", "press middle");
		// At the widest zoom the pan keys cannot move the camera off 0, 0.
		Assert.Equal(new Vector3(0, 0, -500), CameraAt());

		// Zooming in steps 10 units toward the point under the mouse.
		play.Do("mouse 1280 720");
		// Twenty-five Q presses stop at the 80 floor.
		play.Do(Enumerable.Repeat("key Q", 25).ToArray());
		Assert.Equal(80f, Camera.main.orthographicSize);
		Assert.True(CameraAt().x > 150 && CameraAt().y > 80);
		play.Do(Enumerable.Repeat("key D", 50).Concat(Enumerable.Repeat("key W", 30)).Concat(new[] { "scroll 1" }).ToArray());
		// At zoom 80 the panning stops at 383, 219.
		Assert.Equal(new Vector3(383, 219, -500), CameraAt());
		Assert.Equal(80f, Camera.main.orthographicSize);
		play.Do("key E");
		Assert.Equal(95f, Camera.main.orthographicSize);
		// E zooms to 95 and moves the camera toward the centre by 1/22 of its offset. 1/22 equals
		// 15/330, one zoom step over the 80 to 410 range.
		Assert.Equal(383 - 383 / 22f, CameraAt().x, 3);
		Assert.Equal(219 - 219 / 22f, CameraAt().y, 3);
		play.NoErrors();
	}

	[Fact]
	public void TheSpeedRunsFromHalfToTenOtherIndicesOnlyClickAndPauseKeepsTheChosenSpeed()
	{
		Play play = new Play("IntroMenu").Do("click D1", "wait 2");
		play.Do("key F1");
		Assert.Equal(0.5f, Time.timeScale);
		play.Do("key F5", "key F6");
		Assert.Equal(10f, Time.timeScale);
		Map.soundController.buttonClick.Stop();
		// Indices 5 and -2 leave the speed unchanged but still play the click sound, which was
		// stopped just before.
		GUIManager.GUIMain.speedPanel.ChangeSpeed(5);
		GUIManager.GUIMain.speedPanel.ChangeSpeed(-2);
		Assert.Equal(10f, Time.timeScale);
		Assert.True(Map.soundController.buttonClick.isPlaying);
		// Pause keeps the 10x scale and the Sp5 mark.
		play.Do("key P");
		Assert.True(Map.isPaused);
		Assert.Equal(10f, Time.timeScale);
		Assert.Equal(Marked, Play.Find<Image>("Sp5").color);
		Assert.Equal(Color.white, Play.Find<Image>("Sp1").color);
		play.NoErrors();
	}
}
