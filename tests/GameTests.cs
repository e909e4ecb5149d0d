/*
 * Each test writes a synthetic mono WAV, starts the program on four copies of it and plays through
 * Program.Command. It then checks the scene, the status strings and PlayerPrefs. The constructor
 * gives each test a fresh prefs file, and each Start empties the scene, so the record and level
 * objects of one test don't carry into the next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test drives the start as a player would: typed commands on the levels built from the scripts.
public class GameTests {

	public GameTests () {
		// xUnit builds a new instance for every test, so each one gets its own empty temp file for
		// the record.
		PlayerPrefs.path = Path.GetTempFileName();
	}

	// A 3 s mono 16-bit track at 44100 Hz: a 129 Hz tone of this amplitude for the first 0.2 s of each second.
	static string Track (double amplitude) {
		string file = Path.GetTempFileName();
		using BinaryWriter writer = new BinaryWriter(File.Create(file));
		int count = 3 * 44100;
		writer.Write("RIFF"u8);
		// 36 covers "WAVE" (4 bytes), the fmt chunk with its header (24) and the data chunk header
		// (8).
		writer.Write(36 + count * 2);
		writer.Write("WAVEfmt "u8);
		writer.Write(16);
		// Format 1 (PCM) and one channel.
		foreach (short word in new short[] { 1, 1 }) writer.Write(word);
		writer.Write(44100);
		// Byte rate: 44100 samples a second times 2 bytes.
		writer.Write(88200);
		// Block align 2 and 16 bits per sample, which ReadWav requires.
		foreach (short word in new short[] { 2, 16 }) writer.Write(word);
		writer.Write("data"u8);
		writer.Write(count * 2);
		// 8820 samples are 0.2 s of each 44100-sample second; amplitude 1 would reach 32767.
		for (int i = 0; i < count; i++) writer.Write((short) (i % 44100 < 8820 ? amplitude * 32767 * Math.Sin(2 * Math.PI * 129.2 * i / 44100) : 0));
		return file;
	}

	static void Start (double amplitude = 0) {
		string track = Track(amplitude);
		Program.Start(new[] { track, track, track, track });
	}

	static int Count (string name) => Application.scene.Count(o => o.name == name);

	static float X => Program.Player.transform.position.x;

	static float Roll => Program.Player.Cam.transform.localEulerAngles.z;

	[Fact]
	public void TappingElectroStartsRun1WithTrackOneAndTheCarDrives () {
		Start();
		Program.Command("tap 120 90");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Program.Game.GameStyle);
		Assert.Same(Program.Music[0], Program.Game.audio.clip);
		Assert.True(Program.Game.audio.isPlaying);
		string speed = Program.Player.SpeedText.text, metres = Program.Player.MetresText.text;
		Program.Command("wait 100");
		// 100 frames of 0.02 s make 2 s, so z over 20 means the car averaged above 10 units a
		// second.
		Assert.True(Program.Player.transform.position.z > 20);
		Assert.NotEqual(speed, Program.Player.SpeedText.text);
		Assert.NotEqual(metres, Program.Player.MetresText.text);
	}

	[Theory]
	[InlineData(0.0, false, false)]
	[InlineData(0.2, true, false)]
	[InlineData(0.5, true, true)]
	public void TheBassSpawnsObstaclesAndPadsThatGoAfterDestroyAfter (double amplitude, bool obstacles, bool pads) {
		Start(amplitude);
		Program.Command("tap 120 90");
		// 150 frames are 3 s, the length of the track.
		Program.Command("wait 150");
		Assert.Equal(obstacles, Count("Cube(Clone)") > 0);
		Assert.Equal(pads, Count("Up1(Clone)") > 0);
		if (!obstacles) Assert.Equal(new Color(0, 0, 0.4f, 1), Program.Game.CubeMat.color);
		// The last pulse ends at 2.2 s and the track at 3 s; 2 s later all that it spawned is gone.
		Program.Command("wait 120");
		Assert.Equal(0, Count("Cube(Clone)") + Count("Up1(Clone)"));
	}

	[Fact]
	public void KeysTouchAndTiltSteerAndTheCameraRollsBack () {
		Start();
		Program.Command("tap 120 90");
		Program.Command("key A 20");
		Assert.True(X < 0 && Roll > 200);
		Program.Command("wait 60");
		float x = X;
		Program.Command("wait 10");
		// With no input, the car keeps its x over 10 more frames.
		Assert.Equal(x, X);
		Assert.Equal(180, Roll, 0.5);
		Program.Command("key D 20");
		Assert.True(X > x && Roll < 160);
		Program.Command("wait 60");
		x = X;
		// On the 1280-pixel-wide screen, x 200 lies in the left half and 1000 in the right.
		Program.Command("hold 200 300 20");
		Assert.True(X < x);
		Program.Command("wait 60");
		x = X;
		Program.Command("hold 1000 300 20");
		Assert.True(X > x);
		Program.Command("wait 60");
		x = X;
		Program.Command("tilt 0.5 20");
		Assert.True(X > x);
	}

	[Fact]
	public void TheRecordOutlivesANewStartOfTheProgram () {
		Start();
		Program.Command("tap 120 90");
		Program.Command("wait 100");
		int record = PlayerPrefs.GetInt("Record");
		Assert.True(record > 50);
		// A new start reads the file anew.
		PlayerPrefs.path = PlayerPrefs.path;
		Start();
		// The record marker is expected at z equal to the record divided by 4, in integer
		// division.
		Assert.Contains($"record {record} m at z {record / 4},", Program.Command("tap 120 90"));
	}

	[Fact]
	public void GameOverRestartsOrGoesBackToTheMenu () {
		Start();
		Program.Command("tap 120 90");
		Program.Command("wait 100");
		string over = Program.Command("crash");
		Assert.EndsWith("game over shown", over);
		// This tap changes nothing, since the status stays the same.
		Assert.Equal(over, Program.Command("tap 640 100"));
		Player first = Program.Player;
		Program.Command("tap 690 360");
		Assert.NotSame(first, Program.Player);
		Assert.Equal("0 m", Program.Player.MetresText.text);
		Assert.Equal(1, Program.Game.GameStyle);
		Program.Command("wait 100");
		Program.Command("crash");
		string menu = Program.Command("tap 640 200");
		Assert.StartsWith("menu:", menu);
		// A tap outside every button leaves the menu unchanged.
		Assert.Equal(menu, Program.Command("tap 10 400"));
		Program.Command("tap 740 90");
		Assert.Equal(3, Program.Game.GameStyle);
		Assert.Equal(new Color(0.5f, 0.3f, 0, 1), Program.Game.CubeMat.color);
	}

	[Fact]
	public void TheStartRefusesMissingOrUnreadableTracksAndAnswersAnUnreadableLine () {
		string track = Track(0);
		// Three tracks throw ArgumentException, so Main returns 2 before it reads the console.
		Assert.Equal(2, Program.Main(new[] { track, track, track }));
		// The prefs temp file is empty, so the RIFF header check fails with IOException.
		Assert.Equal(2, Program.Main(new[] { track, track, track, PlayerPrefs.path }));
		Start();
		// X is neither A nor D, which gives FormatException.
		Assert.StartsWith("can't read", Program.Command("key X 5"));
		Assert.StartsWith("menu:", Program.Command("wait 1"));
	}
}
