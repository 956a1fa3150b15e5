/*
 * Holds shared static dialog text and store links, most picked once from the device language when
 * the class is first used. Static fields initialize in textual order, so IOS_STORE_ID must stay
 * above IOS_STORE_URL, and both store URLs above SHARE_URL_TEXT, or those strings are built with
 * the parts missing.
 */
using UnityEngine;

public class Define : MonoBehaviour {
	//バンドルバージョン
	public static string BUNDLE_VERSION = "1.1";

	public static string IOS_STORE_ID = "YOUR_IOS_APP_ID";
	public static string IOS_STORE_URL = Application.systemLanguage == SystemLanguage.Japanese ? "https://itunes.apple.com/jp/app/id" + IOS_STORE_ID : "https://itunes.apple.com/app/id" + IOS_STORE_ID;
	public static string AN_STORE_URL = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";

	public static string DEFAULT_PLAYER_NAME = Application.systemLanguage == SystemLanguage.Japanese ? "クラゲ" : "水母　";
	public static string APP_TITLE = Application.systemLanguage == SystemLanguage.Japanese ? "クラゲ育成" : "水母养成游戏　";
	public static string SHARE_TEXT = Application.systemLanguage == SystemLanguage.Japanese ? "うちの[p1]がここまで大きくなりました。" : "快看我的[p1]　";
	/// <summary>
	/// AppManager appends this to SHARE_TEXT after a newline when sharing a screenshot.
	/// </summary>
	public static string SHARE_URL_TEXT = "[iPhone] " + IOS_STORE_URL + "\n[Android] " + AN_STORE_URL;

	public static string REVIEW_DIALOG_TITLE = Application.systemLanguage == SystemLanguage.Japanese ? "遊んでくれてありがとうございます！" : 
		"感谢你的支持！　";
	public static string REVIEW_DIALOG_BODY = Application.systemLanguage == SystemLanguage.Japanese ? "もしこのアプリを気に入ったら、レビューを書いて応援していただけませんか？\n1分で終わります！" :
		"如果你喜欢这个游戏，请给我们评个分吧。\n\n只需要你一分钟时间。　";
	/// <summary>
	/// Labels passed to DialogManager.SetLabel before the review dialog; the store opens only when
	/// that dialog reports true.
	/// </summary>
	public static string REVIEW_DIALOG_SELECT_TEXT_1 = Application.systemLanguage == SystemLanguage.Japanese ? "OK" : "现在评分　";
	public static string REVIEW_DIALOG_SELECT_TEXT_2 = Application.systemLanguage == SystemLanguage.Japanese ? "あとで" : "稍后再说　";
	public static string REVIEW_DIALOG_SELECT_TEXT_3 = Application.systemLanguage == SystemLanguage.Japanese ? "閉じる" : "关闭　";

	/// <summary>
	/// Labels set before ordinary dialogs; the first is identical in both languages.
	/// </summary>
	public static string NORMAL_DIALOG_SELECT_TEXT_1 = Application.systemLanguage == SystemLanguage.Japanese ? "OK" : "OK";
	public static string NORMAL_DIALOG_SELECT_TEXT_2 = Application.systemLanguage == SystemLanguage.Japanese ? "キャンセル" : "取消　";
	public static string NORMAL_DIALOG_SELECT_TEXT_3 = Application.systemLanguage == SystemLanguage.Japanese ? "閉じる" : "关闭　";
}
