// Stand-in for the share sheet plugin: prints what would be shared.
using System;

public static class SocialConnector {
	public static void Share (string text, string url, string textureUrl) {
		Console.WriteLine ("[share] " + text + "\n[share url] " + url + "\n[share image] " + textureUrl);
	}
}
