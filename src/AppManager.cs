using System;
using UnityEngine;

public class AppManager : MonoBehaviour {
	public GameObject player;
	public GameObject uiCanvas;
	public GameObject buttons;
	private GrowManager growManager;
	private WaterManager waterManager;
	private FoodManager foodManager;
	private Player playerClass;
	private NendAdManager nendAdManager;
	public bool isLangJa = true;

	public enum STATE{
		NONE,
		NEW,//最初から開始
		NEW_WAITING,
		START,//再開時
		RESUME,//復帰時
		NORMAL,//通常時
		WAITING,//アップデート不可(update直後)
		CANT_UPDATE_WAITING,//アップデート不可(子が何度も呼ぶことあり)
		WATER_CHANGE,//水の交換
		WATER_CHANGE_END,
		PICTURE,//画像を取る場合
		POOL_LV_UP,//水槽大きくする場合
		DIE,//クラゲ死亡
		RESET//リセットする場合
	}

	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	/// <value>The state.</value>
	public STATE state{ get; set; }

	private float AD_SHOW_INTERVAL_SEC = 45.0f;
	private float updateIntervalCount = 0.0f;

	private string firstBootFlagSaveKey = "firstBootFlag";

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake() {
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		isLangJa = Application.systemLanguage == SystemLanguage.Japanese;

		growManager = FindObjectOfType<GrowManager> ();
		waterManager = FindObjectOfType<WaterManager> ();
		foodManager = FindObjectOfType<FoodManager> ();
		playerClass = FindObjectOfType<Player> ();

		nendAdManager = FindObjectOfType<NendAdManager>();
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		//初回起動時はNEWに。
		if (PlayerPrefs.GetInt (firstBootFlagSaveKey) != 1) {
			PlayerPrefs.SetInt (firstBootFlagSaveKey,  1);
			state = STATE.NEW;
		} else {
			state = STATE.START;
		}

		AudioManager.Instance.PlayBgm("main");
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		//処理中以外は初期化
		if (state != STATE.NORMAL) {
			updateIntervalCount = 0.0f;
		}

		switch (state) {
		case STATE.NEW:
			state = STATE.NORMAL;
			growManager.updatePlayerSizeOnly ();
			growManager.updateDayText ();
			waterManager.updateWaterColor ();
			foodManager.updateFoodText ();
			break;

		case STATE.START:
		case STATE.RESUME:
			//ローカル通知を掃除
			Notification.ResetAllLocalNotifications();

			if (FindObjectOfType<Player>().GetPlayerType () == 0) {
				break;
			}


			if (waterManager.isAlive() && foodManager.isAlive()) {
				if (state == STATE.START) {
					growManager.updatePlayerSizeAndDispDialog ();
				} else {
					growManager.updatePlayerSizeOnly ();
				}
				state = STATE.NORMAL;
				growManager.updateDayText ();
				waterManager.updateWaterColor ();
				foodManager.updateFoodText ();
			} else {
				waterManager.updateWaterColor ();
				foodManager.updateFoodText ();
				state = STATE.DIE;
			}
			break;

		case STATE.NORMAL:
			updateIntervalCount += Time.deltaTime;
			if (updateIntervalCount > AD_SHOW_INTERVAL_SEC) {
				FindObjectOfType<NendAdManager>().ShowInterstitial();
				updateIntervalCount = 0.0f;
			}
			break;

		case STATE.NEW_WAITING:
		case STATE.WAITING:
		case STATE.CANT_UPDATE_WAITING:
			break;

		case STATE.WATER_CHANGE:
			state = STATE.WAITING;
			waterManager.changeWater ();
			break;

		case STATE.WATER_CHANGE_END:
			_showWaterChangeEndDialog ();
			state = STATE.NORMAL;
			break;

		case STATE.PICTURE:
			state = STATE.WAITING;
			_takePicture ();
			break;

		case STATE.POOL_LV_UP:
			state = STATE.WAITING;
			_showPoolLvUpDialog ();
			break;

		case STATE.DIE:
			uiCanvas.SetActive (false);
			player.SetActive (false);
			waterManager.updateWaterColor ();
			foodManager.updateFoodText ();
			state = STATE.CANT_UPDATE_WAITING;
			_showDieDialog ();
			break;

		case STATE.RESET:
			//全データ削除
			PlayerPrefs.DeleteAll ();
			Application.LoadLevel (Application.loadedLevel);
			break;
		}
	}

	/// <summary>
	/// Shows the new dialog.
	/// </summary>
	public void ShowNewDialog () {
		DialogManager.Instance.SetLabel (Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSubmitDialog (isLangJa ? "あなたの" + Define.DEFAULT_PLAYER_NAME + "を育てましょう" : "养成你的　" + Define.DEFAULT_PLAYER_NAME + "！",
			 isLangJa ? "育て方はとっても簡単です。\n四日に一度は餌をやり、一週間に一度は水を交換しましょう。\n" + Define.DEFAULT_PLAYER_NAME + "は毎日少しずつ大きくなります。" : 
				Define.DEFAULT_PLAYER_NAME + " 的养成方法非常简单。\n 每四天需要给你的　" + Define.DEFAULT_PLAYER_NAME + " 喂一次食，每周要换一次水。　", delegate(bool result) {
				DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
				DialogManager.Instance.ShowSubmitDialog (isLangJa ? "さっそく餌をあげてみましょう" : "首先，喂食　" + Define.DEFAULT_PLAYER_NAME + "。", 
					isLangJa ? Define.DEFAULT_PLAYER_NAME + "は少しおなかが減っているようです。\n満腹になるまで餌をあげましょう。" : 
						Define.DEFAULT_PLAYER_NAME + "看起来没那么饿了。\n继续投食喂饱它吧。　", delegate(bool nextresult) {});
			}
		);
		waterManager.SetWaterClean ();
		state = STATE.NORMAL;
	}

	/// <summary>
	/// Shows the water change end dialog.
	/// </summary>
	void _showWaterChangeEndDialog () {
		DialogManager.Instance.SetLabel (Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSubmitDialog (isLangJa ? "水が綺麗になりました！" : "完成！　",
			isLangJa ? "一週間に一度は水を交換してあげましょう" : "每周换一次水。　", delegate(bool result) {
				if (!_showReviewDialog ()) {
					nendAdManager.ShowInterstitial();
				}
			}
		);
	}

	/// <summary>
	/// Shows the review dialog.
	/// </summary>
	bool _showReviewDialog () {
		string reviewFlagName = "reviewFlag" + Define.BUNDLE_VERSION;

		if (PlayerPrefs.GetInt (reviewFlagName) != 0) {
			return false;
		}
		if (growManager.getDay () < 7) {
			return false;
		}

		//1/2で表示
		if (UnityEngine.Random.Range(0, 2) != 0) {
			return false;
		}

		DialogManager.Instance.SetLabel (Define.REVIEW_DIALOG_SELECT_TEXT_1, Define.REVIEW_DIALOG_SELECT_TEXT_2, Define.REVIEW_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSelectDialog (Define.REVIEW_DIALOG_TITLE,
			Define.REVIEW_DIALOG_BODY, delegate(bool result) {
				if (result) {
					PlayerPrefs.SetInt (reviewFlagName,  1);
					string storeURL = string.Empty;
					#if UNITY_IPHONE
					storeURL = Define.IOS_STORE_URL;
					#else
					storeURL = Define.AN_STORE_URL;
					#endif
					Application.OpenURL(storeURL);
				}
		});
		return true;
	}

	/// <summary>
	/// Shows the die dialog.
	/// </summary>
	void _showDieDialog () {
		string playerName = playerClass.GetPlayerName ();
		DialogManager.Instance.SetLabel (Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSubmitDialog (isLangJa ? playerName + "は死んでしまいました……。\n新しい" + Define.DEFAULT_PLAYER_NAME + "を育てましょう。" : 
			"你的　" + playerName + "死掉了。\n我们再养一只新的吧。　", delegate(bool result) {
			state = STATE.RESET;
		});
	}

	//Pause
	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("OnApplicationPause:" + pauseStatus.ToString());

		if (pauseStatus) {
			//ポーズ状態にて、ローカル通知を登録する。
			_registerLocalNotifications();
		} else {
			//ポーズ解除
			if (state == STATE.NORMAL) {
				state = STATE.RESUME;
			} else {
				Notification.ResetAllLocalNotifications();
			}
		}
	}

	/// <summary>
	/// Takes the picture.
	/// </summary>
	void _takePicture () {
		buttons.SetActive (false);

		ScreenShot.Instance.Take (delegate(string imagePath) {
			buttons.SetActive (true);

			string name = FindObjectOfType<Player>().GetPlayerName ();
			string text = Define.SHARE_TEXT + "\n" + Define.SHARE_URL_TEXT;

			text = text.Replace("[p1]", name);
			SocialConnector.Share ( text, string.Empty, imagePath);
			state = STATE.NORMAL;
		});
	}

	/// <summary>
	/// Shows the pool level up dialog.
	/// </summary>
	void _showPoolLvUpDialog () {
		DialogManager.Instance.SetLabel (Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
		DialogManager.Instance.ShowSelectDialog (isLangJa ? "水槽を大きくしますか？" : "你想要扩大水箱的容量吗？　", 
			isLangJa ? "（水槽を大きくすると、" + Define.DEFAULT_PLAYER_NAME + "が今までより小さく見えます）" : 
				"(*" + Define.DEFAULT_PLAYER_NAME + " 看起来会比现在小一些。)　", 
			delegate(bool result) {
			if (result) {
				growManager.incrementPoolLv ();
			} else {
				state = STATE.NORMAL;
			}
		});
	}

	//ローカル通知登録
	void _registerLocalNotifications () {
		string name = playerClass.GetPlayerName ();

		Notification.ResetAllLocalNotifications ();

		int id = 0;
		double dt = foodManager.getHungryNoticeSeconds ();
		if (dt > 0) {
			string msg = isLangJa? name + "が餌を欲しがっています。" : name + "需要喂食了。　";
			Notification.RegisterLocalNotification (id++, dt, msg);
		}
		dt = foodManager.getNearDeathHungryNoticeSeconds ();
		if (dt > 0) {
			string msg = isLangJa? "急いで餌をあげてください！　" + name + "が死んでしまいそうです！" :
				"快点喂食！　" + name + "快要死掉了！　";
			Notification.RegisterLocalNotification (id++, dt, msg);
		}

		dt = waterManager.getHalfWaterQualitySeconds ();
		if (dt > 0) {
			string msg = isLangJa? "水が汚れてきました。" + name + "が水を交換してほしそうにしています。" :
				"水质变差了。　" + name + "需要换水了。　";
			Notification.RegisterLocalNotification (id++, dt, msg);
		}
		dt = waterManager.getNearDeathWaterQualitySeconds ();
		if (dt > 0) {
			string msg = isLangJa? "急いで水を交換してあげてください！　" + name + "が死んでしまいそうです！" :
				"快换水！　" + name + "快要死掉了！　";
			Notification.RegisterLocalNotification (id++, dt, msg);
		}
	}
}
