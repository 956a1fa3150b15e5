/*
 * Tracks water quality as a percentage that falls linearly from 100 to 0 over seven days after the
 * last water change. That change time is kept in PlayerPrefs as DateTime binary text. Every ten
 * seconds, unless AppManager is waiting, dead or resetting, it updates the label and background
 * colour, and it sets DIE once quality reaches 0. changeWater stamps a new time in the middle of a
 * fade and ends in WATER_CHANGE_END. SetWaterClean and reset stamp the time without fading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class WaterManager : MonoBehaviour
{
    public GameObject bg;
    public Text waterText;

    private AppManager appManager;

    // 更新カウンター
    private float updateIntervalCount;
    private float UPDATE_INTERVAL_SEC = 10f;

    private string lastWaterChangeDateSaveKey = "lastWaterChangeDate";

    void Start()
    {
        appManager = FindObjectOfType<AppManager>();
    }

    void Update()
    {
        // 更新
        updateIntervalCount += Time.deltaTime;
        if (updateIntervalCount > UPDATE_INTERVAL_SEC)
        {
            // The counter keeps growing while blocked, so the refresh runs as soon as the state
            // allows it.
            if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING || appManager.state == AppManager.STATE.DIE || appManager.state == AppManager.STATE.RESET) { return; }

            updateIntervalCount = 0;

            _updateWaterColor();
        }
    }

    /**
     * 生きてるかどうか
    */
    public bool isAlive()
    {
        return _getWaterQuality() > 0;
    }

    public void updateWaterColor()
    {
        _updateWaterColor();
    }

    /**
     * 水質に応じてwaterの色を更新
    */
    private void _updateWaterColor()
    {
        int waterQuality = _getWaterQuality();
        waterText.text = waterQuality.ToString() + "%";

        // At 100% the colour is white and at 0% it is (0.25, 1, 0.25); at 40%, red and blue are
        // 0.25 + 0.3 = 0.55.
        float colorValue = waterQuality / 100.0f;
        float r = 0.25f + 0.75f * colorValue;
        float g = 1.0f;
        float b = 0.25f + 0.75f * colorValue;
        float a = 1.0f;
        Color col = new Color(r, g, b, a);

        bg.GetComponent<Renderer>().material.color = col;

        // 水質0になったら死亡
        if (waterQuality <= 0)
        {
            appManager.state = AppManager.STATE.DIE;
        }
    }

    /**
     * 水質綺麗な状態を保存
     */
    public void changeWater()
    {
        // Started by name, so the string must match the coroutine method's name.
        StartCoroutine("_execChangeWater");
    }

    public void SetWaterClean()
    {
        _updateLastWaterChangeDateString();
        _updateWaterColor();
    }

    private IEnumerator _execChangeWater()
    {
        CameraFade cameraFade = FindObjectOfType<CameraFade>();
        cameraFade.StartFade(Color.black, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // The new change time is written while the screen is black, so the colour jumps to 100%
        // out of view.
        _updateLastWaterChangeDateString();
        _updateWaterColor();

        Color fadeColor = new Color(0.9f, 1, 1f, 1);
        cameraFade.StartFade(fadeColor, 0.5f);
        yield return new WaitForSeconds(0.4f);

        cameraFade.StartFade(Color.clear, 2.0f);
        yield return new WaitForSeconds(1.0f);
        // Signals completion one second into the two-second clear fade.
        appManager.state = AppManager.STATE.WATER_CHANGE_END;
    }

    private void _updateLastWaterChangeDateString()
    {
        DateTime nowDate = System.DateTime.Now;
        // ToBinary keeps the DateTime kind along with the ticks, and FromBinary restores both.
        PlayerPrefs.SetString(lastWaterChangeDateSaveKey, nowDate.ToBinary().ToString());
    }

    // 最終保存時間と現在時刻の経過時間
    private double _getPassedSecFromLastWaterChangeDate()
    {
        DateTime nowDate = System.DateTime.Now;
        string lastWaterChangeDateString = _getLastWaterChangeDateString();
        // Convert.ToInt64 throws if the stored text is not a number.
        DateTime lastWaterChangeDate = DateTime.FromBinary(Convert.ToInt64(lastWaterChangeDateString));

        TimeSpan span = nowDate - lastWaterChangeDate;

        return span.TotalSeconds;
    }

    // 最終保存時間 取得
    private string _getLastWaterChangeDateString()
    {
        string lastWaterChangeDateString = PlayerPrefs.GetString(lastWaterChangeDateSaveKey);
        // When nothing is saved yet, the current time is stored first and read back on the second
        // call, so the first check reads 100%.
        if (string.IsNullOrEmpty(lastWaterChangeDateString))
        {
            _updateLastWaterChangeDateString();
            return _getLastWaterChangeDateString();
        }
        else
        {
            return lastWaterChangeDateString;
        }
    }

    /**
     * 現在の水質取得
    */
    private int _getWaterQuality()
    {
        double passedSec = _getPassedSecFromLastWaterChangeDate();
        // Truncates toward zero. After 3.5 days, 50 is taken off, giving 50%. After 6 days, 85.7
        // truncates to 85, giving 15%. Past seven days, the Max below clamps the result to 0.
        int quality = 100 - (int)((passedSec / _getDeathWaterQualitySeconds()) * 100.0);
        quality = Mathf.Max(quality, 0);

        return quality;
    }

    /**
     * 水質0で死ぬ秒数を取得
    */
    private double _getDeathWaterQualitySeconds()
    {
        return 60 * 60 * 24 * 7;  // ７日
    }

    /**
     * 水質50%になる秒数取得
    */
    public double getHalfWaterQualitySeconds()
    {
        double overSec = _getDeathWaterQualitySeconds() * 0.5;
        // Seconds left until quality reaches 50%, which is 0 at 3.5 days after a change and
        // negative after that.
        double spaceSec = overSec - _getPassedSecFromLastWaterChangeDate();

        return spaceSec;
    }

    /**
     * 水質15%になる秒数取得
    */
    public double getNearDeathWaterQualitySeconds()
    {
        // Once 85% of the span has elapsed, 15% quality remains; the result turns negative after
        // that time.
        double overSec = _getDeathWaterQualitySeconds() * 0.85;
        double spaceSec = overSec - _getPassedSecFromLastWaterChangeDate();

        return spaceSec;
    }

    public void reset()
    {
        _updateLastWaterChangeDateString();
    }
}
