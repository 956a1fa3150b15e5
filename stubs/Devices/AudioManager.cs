// Stand-in for the sound plugin: prints the track that plays.
using System;

public class AudioManager {
	public static readonly AudioManager Instance = new AudioManager ();

	public void PlayBgm (string name) {
		Console.WriteLine ("[bgm] " + name);
	}
}
