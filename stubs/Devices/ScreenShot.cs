// Stand-in for the screen capture plugin: nothing is drawn here, so it writes a blank placeholder
// image (capture.png in the working folder) and calls back with its path.
using System;
using System.IO;

public class ScreenShot {
	public static readonly ScreenShot Instance = new ScreenShot ();

	// A blank 1x1 PNG.
	private const string blankImage = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=";

	public void Take (Action<string> callback) {
		string path = Path.GetFullPath ("capture.png");
		File.WriteAllBytes (path, Convert.FromBase64String (blankImage));
		callback (path);
	}
}
