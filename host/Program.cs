/*
 * Start checks and decodes the track files, registers the two level builders, empties the scene
 * and runs one engine frame, at whose end the menu gets built. Main then passes each input line to
 * Command. Command turns a line into input state, runs that many engine frames through Frames,
 * resets the input and answers with Status. The builders keep the menu script, car script and
 * level script in the static fields, and Status reads them back. So Status only works after Start,
 * and it reports on the level that loadedLevel names.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// The start: does what the scenes and Unity's player would. It builds the levels from the scripts in
// src/, loads four WAV tracks as Music, reads typed commands and prints what the screen shows.
public static class Program {

	/// <summary>
	/// Holds the decoded tracks in the order the arguments give them; BuildRun1 hands this same
	/// array to the level script.
	/// </summary>
	public static AudioClip[] Music;
	/// <summary>
	/// Menu, Player and Game are set again each time their level is built, so after a restart they
	/// point at the new objects.
	/// </summary>
	public static Menu Menu;
	public static Player Player;
	public static Game1 Game;

	public static int Main (string[] args) {
		try {
			// Too few tracks gives an ArgumentException. A missing, malformed or truncated file
			// gives an IOException, since EndOfStreamException and FileNotFoundException are
			// IOExceptions. Both end with exit code 2. Any other exception propagates.
			Start(args);
		}
		catch (Exception e) when (e is ArgumentException || e is IOException) {
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine("usage: dotnet run --project host -- ELECTRO.wav DUBSTEP.wav DRUMSTEP.wav TRAP.wav (16-bit PCM)");
			return 2;
		}
		// Each line gets exactly one answer line, until end of input.
		for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Command(line));
		return 0;
	}

	public static void Start (string[] tracks) {
		if (tracks.Length < 4) throw new ArgumentException("four tracks are needed");
		// Extra arguments past the fourth are ignored.
		Music = tracks.Take(4).Select(ReadWav).ToArray();
		Application.levels = new() { ("Menu", BuildMenu), ("Run1", BuildRun1) };
		// Clearing lets a second Start begin from an empty scene. LoadLevel only queues level 0,
		// and the Frame call builds it at the frame's end.
		Application.scene.Clear();
		Application.LoadLevel(0);
		Application.Frame();
	}

	static AudioClip ReadWav (string file) {
		using BinaryReader reader = new BinaryReader(File.OpenRead(file));
		int channels = 0, bits = 0, frequency = 0;
		byte[] header = reader.ReadBytes(12);
		// The list pattern needs exactly 12 characters: bytes 4 to 7, the RIFF size, are skipped.
		// A file shorter than 12 bytes fails the match.
		if (Encoding.ASCII.GetString(header) is not ['R', 'I', 'F', 'F', _, _, _, _, 'W', 'A', 'V', 'E']) throw new IOException(file + " is not a WAV file");
		// Reads chunk by chunk. A file with no usable data chunk runs out and ReadInt32 throws
		// EndOfStreamException.
		while (true) {
			string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
			int size = reader.ReadInt32();
			if (chunk == "fmt ") {
				bool pcm = reader.ReadInt16() == 1;
				channels = reader.ReadInt16();
				frequency = reader.ReadInt32();
				// Skips the byte rate (4 bytes) and the block align (2 bytes).
				reader.ReadBytes(6);
				bits = reader.ReadInt16();
				// Skips any fmt extension beyond the standard 16 bytes.
				reader.ReadBytes(size - 16);
				if (!pcm || bits != 16 || channels < 1 || channels > 2) throw new IOException(file + " is not 16-bit PCM, mono or stereo");
			}
			else if (chunk == "data" && bits == 16) {
				// Bytes divided by 2 per sample and then by the channel count give frames; for
				// example, 400 stereo bytes give 100 frames.
				float[] samples = new float[size / 2 / channels];
				for (int i = 0; i < samples.Length; i++) {
					// Averages the channels into mono and scales to -1 up to just under 1; -32768
					// gives -1.
					for (int c = 0; c < channels; c++) samples[i] += reader.ReadInt16() / 32768f / channels;
				}
				return new AudioClip { samples = samples, frequency = frequency };
			}
			else reader.ReadBytes(size + size % 2);
		}
	}

	static void BuildMenu () {
		Menu = new GameObject("Menu").AddComponent<Menu>();
		Menu.electro = Button("electro");
		Menu.dubstep = Button("dubstep");
		Menu.drumstep = Button("drumstep");
		Menu.trap = Button("trap");
	}

	static GUITexture Button (string name) {
		GUITexture button = new GameObject(name).AddComponent<GUITexture>();
		// Every button starts with the same inset, x 0 to 200 and y 40 to 140, which
		// GUITexture.HitTest checks touches against.
		button.pixelInset = new Rect(0, 40, 200, 100);
		return button;
	}

	static GUIText Text (string text) {
		// The object is named after its text, so Text("Game Over") makes an object named "Game
		// Over".
		GUIText guiText = new GameObject(text).AddComponent<GUIText>();
		guiText.text = text;
		return guiText;
	}

	static void BuildRun1 () {
		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		Player = car.AddComponent<Player>();
		Player.Speed = 20;
		Player.SpeedText = Text("SpeedText");
		Player.MetresText = Text("MetresText");
		Player.Particles1 = new GameObject("Particles").AddComponent<ParticleSystem>();
		Player.Record = new GameObject("Record");
		GameObject label = new GameObject("RecordText");
		label.AddComponent<TextMesh>();
		// This TextMesh becomes Record's child 0, which Status reads through GetChild(0).
		label.transform.parent = Player.Record.transform;
		Player.Cam = new GameObject("Main Camera").AddComponent<Camera>();
		Player.Cam.transform.localEulerAngles = new Vector3(0, 0, 180);
		Player.GameOverMenu = new GameObject("GameOverMenu");
		GameOver gameOver = Player.GameOverMenu.AddComponent<GameOver>();
		gameOver.GameOverText = Text("Game Over");
		gameOver.Restart = Text("Restart");
		gameOver.Menu = Text("Menu");
		new GameObject("Ground").AddComponent<Ground>().Player = car;
		Player.Borders = new GameObject("Borders");
		Game = Player.Borders.AddComponent<Game1>();
		// The AudioSource sits on the same object as Game1, so Game.audio finds it.
		Player.Borders.AddComponent<AudioSource>();
		Player.Borders.AddComponent<Renderer>().material = new Material();
		Game.Player = car;
		Game.Music = Music;
		Game.Particles1 = Player.Particles1;
		Game.CubeMat = new Material();
		Game.Cube = new GameObject("Cube");
		Game.Cube.AddComponent<Renderer>().material = Game.CubeMat;
		Game.Cube.AddComponent<DestroyTimerScript>();
		Game.Up1 = new GameObject("Up1");
		Game.Up1.AddComponent<DestroyTimerScript>();
		// Prefabs are not in the scene; only their copies are.
		Application.scene.Remove(Game.Cube);
		// Out of the scene, the frame loop never runs their DestroyTimerScript, so only the copies
		// run theirs.
		Application.scene.Remove(Game.Up1);
	}

	// One typed command; answers with the status line, or a short message for a line it can't read.
	public static string Command (string line) {
		// An empty line leaves no words, so words[0] throws IndexOutOfRangeException and the usage
		// message comes back.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words[0]) {
			case "tap":
				// A tap takes two frames: Began, then Ended, at the same point.
				Frames(1, TouchAt(TouchPhase.Began, words));
				Frames(1, TouchAt(TouchPhase.Ended, words));
				break;
			case "hold":
				// The count is parsed before any frame runs, so a bad count changes nothing. For
				// example, "hold 200 300 20" runs 22 frames.
				int held = int.Parse(words[3]);
				Frames(1, TouchAt(TouchPhase.Began, words));
				Frames(held, TouchAt(TouchPhase.Stationary, words));
				Frames(1, TouchAt(TouchPhase.Ended, words));
				break;
			case "key":
				// Any key other than A or D throws FormatException.
				Input.keys.Add(words[1] == "A" ? KeyCode.A : words[1] == "D" ? KeyCode.D : throw new FormatException());
				Frames(int.Parse(words[2]));
				Input.keys.Clear();
				break;
			case "tilt":
				Input.acceleration.x = Number(words[1]);
				Frames(int.Parse(words[2]));
				Input.acceleration.x = 0;
				break;
			case "wait":
				Frames(int.Parse(words[1]));
				break;
			case "crash":
				if (Application.loadedLevel != 1) return "no car in the menu";
				// Sets the velocity to zero and runs one frame so the scripts see a stopped car.
				Player.rigidbody.velocity = new Vector3(0, 0, 0);
				Frames(1);
				break;
			default:
				throw new FormatException();
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException) {
			// A key is added before its frame count is parsed, so "key A x" would otherwise leave
			// A held.
			Input.keys.Clear();
			return "can't read '" + line + "': tap X Y, hold X Y FRAMES, key A|D FRAMES, tilt X FRAMES, wait FRAMES or crash";
		}
		return Status();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under every locale.
	/// </summary>
	static float Number (string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static Touch TouchAt (TouchPhase phase, string[] words) {
		return new Touch { phase = phase, position = new Vector2(Number(words[1]), Number(words[2])) };
	}

	static void Frames (int count, params Touch[] touches) {
		Input.touches = touches;
		for (int i = 0; i < count; i++) Application.Frame();
		// Later frames see no touch unless a command sets one again.
		Input.touches = new Touch[0];
	}

	public static string Status () {
		if (Application.loadedLevel == 0) {
			return $"menu: electro x {Menu.electro.pixelInset.x}, dubstep x {Menu.dubstep.pixelInset.x}, drumstep x {Menu.drumstep.pixelInset.x}, trap x {Menu.trap.pixelInset.x}";
		}
		Vector3 car = Player.transform.position;
		Color colour = Game.CubeMat.color;
		// Invariant formatting keeps a dot as the decimal mark in the coordinates and colours.
		return FormattableString.Invariant($"run: style {Game.GameStyle}, {Player.SpeedText.text}, {Player.MetresText.text}, car x {car.x:F2} z {car.z:F2}, roll {Player.Cam.transform.localEulerAngles.z:F1}, ")
			+ FormattableString.Invariant($"obstacles {Count("Cube(Clone)")}, pads {Count("Up1(Clone)")}, obstacle colour {colour.r:F2} {colour.g:F2} {colour.b:F2}, particle size {Player.Particles1.startSize:F2}, ")
			+ $"record {(Player.Record.transform.GetChild(0).GetComponent(typeof(TextMesh)) as TextMesh).text} at z {Player.Record.transform.position.z}, game over {(Player.GameOverMenu.activeSelf ? "shown" : "hidden")}";
	}

	/// <summary>
	/// Counts by name; copies made by Instantiate carry "(Clone)" after their template's name.
	/// </summary>
	static int Count (string name) => Application.scene.Count(o => o.name == name);
}
