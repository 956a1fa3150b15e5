using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FoodManager : MonoBehaviour {
	//PlayerPrefs
	private string lastHungryParamUpdateDateSaveKey = "lastHungryParamUpdateDate"; //最終空腹パラメータ更新日時
	private string hungryParamSaveKey = "hungryParam"; //空腹パラメータ

	/// <summary>
	/// 水槽の餌テキスト
	/// </summary>
	public Text foodText;

	/// <summary>
	/// 餌が死ぬ秒数
	/// </summary>
	/// <returns>The hungry seconds.</returns>
	private double _getDeathHungrySeconds () {
		//3d = 259200S
		//4d = 345600S
		return 345600.0;
	}

	private float UPDATE_INTERVAL_SEC = 1.0f;
	private float updateIntervalCount = 0.0f;

	/// <summary>
	/// 現在の餌リスト
	/// </summary>
	private List<GameObject> foodObjList = new List<GameObject>();

	/// <summary>
	/// 餌プレハブ
	/// </summary>
	public GameObject foodPrefab;

	/// <summary>
	/// AppManager
	/// </summary>
	private AppManager appManager;

	// Use this for initialization
	void Start () {
		appManager = FindObjectOfType<AppManager>();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		updateIntervalCount += Time.deltaTime;
		// Once the interval passes, the counter is not reset while the pet is dead or resetting,
		// so the check runs every frame until the state leaves those values.
		if (updateIntervalCount > UPDATE_INTERVAL_SEC) {
				if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING 
				    || appManager.state == AppManager.STATE.DIE 
				    || appManager.state == AppManager.STATE.RESET) {
					return;
				}
				updateIntervalCount = 0.0f;
				// Reading the hunger value also writes back the decayed value and the timestamp,
				// so this refresh advances the saved state.
				_updateFoodText ();
		}
	}

	public bool isAlive () {
		return _getHungryParam () > 0;
	}

	public void updateFoodText () {
		_updateFoodText ();
	}

	private void _updateFoodText () {
		int hungryParam = _getHungryParam ();
		foodText.text = hungryParam.ToString () + "%";
		if (hungryParam <= 0) {
			appManager.state = AppManager.STATE.DIE;
		}
	}

	/// <summary>
	/// 餌を放り投げる
	/// </summary>
	public void PostFood() {
		Vector2 pos = new Vector2 (UnityEngine.Random.Range (-2.5f, 2.5f), 5.0f);
		GameObject food = Instantiate (foodPrefab, pos, this.transform.rotation);
		food.name = "food";
		AddCurrentFood (food);
	}

	/// <summary>
	/// 餌オブジェクト追加
	/// </summary>
	/// <param name="foodObj">Food object.</param>
	private void AddCurrentFood(GameObject foodObj) {
		foodObjList.Add (foodObj);
	}

	/// <summary>
	/// 餌オブジェクト削除
	/// </summary>
	/// <param name="foodObj">Food object.</param>
	public void MinusCurrentFood(GameObject foodObj) {
		foodObjList.Remove (foodObj);
	}
	
	/// <summary>
	/// 現在餌があるか
	/// </summary>
	/// <returns><c>true</c>, if food exist was ised, <c>false</c> otherwise.</returns>
	public bool IsFoodExist() {
		return (foodObjList.Count > 0);
	}

	/// <summary>
	/// Gets the food object list.
	/// </summary>
	/// <returns>The food object list.</returns>
	public List<GameObject> GetFoodObjList () {
		return foodObjList;
	}

	/// <summary>
	/// 餌を食べる
	/// </summary>
	public void EatFood () {
		int num = _getHungryParam ();
		// Each piece adds 10 points; the value is clamped to 100 when saved.
		num += 10;
		_setSavedHungryParam (num);
		_updateFoodText ();

		FindObjectOfType<Player>().FoodEatEnd();
	}

	/// <summary>
	/// 保存してる餌の状態を取得
	/// </summary>
	/// <returns>The saved hungry parameter.</returns>
	private int _getSavedHungryParam () {
		// A fresh install with no saved value starts at 70.
		return PlayerPrefs.GetInt (hungryParamSaveKey, 70);
	}

	/// <summary>
	/// 保存してる餌の状態を保存
	/// </summary>
	/// <param name="num">Number.</param>
	private void _setSavedHungryParam (int num) {
		num = (int)Mathf.Clamp (num, 0.0f, 100.0f);
		PlayerPrefs.SetInt (hungryParamSaveKey, num);
		_updateLastHungryParamUpdateDateString ();
	}

	/// <summary>
	/// Updates the last hungry parameter update date string.
	/// </summary>
	private void _updateLastHungryParamUpdateDateString () {
		DateTime now = DateTime.Now;
		// Stored as a ToBinary long so DateTime.FromBinary can restore the local time along with
		// its kind.
		PlayerPrefs.SetString (lastHungryParamUpdateDateSaveKey, now.ToBinary().ToString());
	}

	/// <summary>
	/// Gets the passed sec from last hungry parameter update date.
	/// </summary>
	/// <returns>The passed sec from last hungry parameter update date.</returns>
	private double _getPassedSecFromLastHungryParamUpdateDate () {
		DateTime now = DateTime.Now;
		string str = _getLastHungryParamUpdateDateString ();
		DateTime dt = DateTime.FromBinary(System.Convert.ToInt64(str));
		
		return (now - dt).TotalSeconds;
	}

	/// <summary>
	/// Gets the last hungry parameter update date string.
	/// </summary>
	/// <returns>The last hungry parameter update date string.</returns>
	private string _getLastHungryParamUpdateDateString () {
		string ret = PlayerPrefs.GetString (lastHungryParamUpdateDateSaveKey);
		
		// A missing timestamp is created as "now", so the first read counts zero elapsed time.
		if (string.IsNullOrEmpty (ret)) {
			_updateLastHungryParamUpdateDateString();
			return _getLastHungryParamUpdateDateString();
		}
		
		return ret;
	}

	/// <summary>
	/// 現在の空腹を取得
	/// </summary>
	/// <returns>The hungry param.</returns>
	private int _getHungryParam () {
		//前回の更新日とからの経過時間を算出
		double sec = _getPassedSecFromLastHungryParamUpdateDate ();
		//保存されているパラメータによく↑を反映
		int saveNum = _getSavedHungryParam ();
		// Elapsed time is truncated to whole points; after 5000 seconds, 5000 / 345600 * 100 =
		// 1.4, so only 1 point is taken.
		int num = saveNum - (int)((sec / _getDeathHungrySeconds ()) * 100.0);
		
		num = Mathf.Max (num, 0);
		
		// Saving resets the timestamp to now, and the truncated fraction of a point is lost at
		// that moment; frequent reads can therefore slow decay.
		if (num != saveNum) {
			_setSavedHungryParam(num);
		}
		
		return num;
	}

	/// <summary>
	/// 空腹通知秒数を算出する
	/// </summary>
	/// <returns>The hungry notice seconds.</returns>
	public double getHungryNoticeSeconds () {
		int hungryParam = _getHungryParam ();
		// Seconds until hunger reaches 50; at 80 this is 30 * 3456 = 103680. Zero or negative
		// means already at or below 50, and the caller then skips the notice.
		int num = hungryParam - 50;
		double ret = (_getDeathHungrySeconds () / 100.0) * num;
		return ret;
	}

	/// <summary>
	/// 空腹死亡通知秒数を算出する
	/// </summary>
	/// <returns>The near death hungry notice seconds.</returns>
	public double getNearDeathHungryNoticeSeconds () {
		int hungryParam = _getHungryParam ();
		// Same calculation with 10 as the threshold, used for the near-death notice.
		int num = hungryParam - 10;
		double ret = (_getDeathHungrySeconds () / 100.0) * num;
		return ret;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void reset () {
		// Saving 100 also stamps the current time, so decay restarts from this moment.
		_setSavedHungryParam (100);
	}
}
