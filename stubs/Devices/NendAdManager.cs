// Stand-in for the ad network's manager (a MonoBehaviour in the scene): prints that an
// interstitial ad is shown.
using System;
using UnityEngine;

public class NendAdManager : MonoBehaviour {
	public void ShowInterstitial () {
		Console.WriteLine ("[ad] interstitial shown");
	}
}
