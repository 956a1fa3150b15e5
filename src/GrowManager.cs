/*
 * Derives the creature's size from the seconds TimeManager reports since the first save, and every
 * half second applies it to the player's scale, the size label and the pool-change button. Size
 * grows linearly from a starting size. The pool level kept in PlayerPrefs divides the scale, so
 * each pool change shrinks the creature on screen. Other scripts call
 * updatePlayerSizeAndDispDialog to report growth since the last save, incrementPoolLv to fade and
 * raise the pool level, and reset to clear the time and pool inputs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GrowManager : MonoBehaviour
{
    public GameObject player;
    public Text dayText;
    public Text sizeText;
    public Button poolChangeButton;

    /// <summary>
    /// Seconds accumulated since the last size refresh; it is reset to zero only when a refresh
    /// actually runs.
    /// </summary>
    private float updateIntervalCount;

    private AppManager appManager;
    private TimeManager timeManager;

    private bool isLangJa;

    private float DEFAULT_SIZE = 0.2f;  // 生まれたときの大きさ(cm)
    private float UPDATE_INTERVAL_SEC = 0.5f;

    // 飼育ケース変更
    private string poolLvSaveStringKey = "poolLv";

    void Start()
    {
        timeManager = FindObjectOfType<TimeManager>();
        appManager = FindObjectOfType<AppManager>();
        isLangJa = appManager.isLangJa;
    }

    void Update()
    {
        updateIntervalCount += Time.deltaTime;
        if (updateIntervalCount > UPDATE_INTERVAL_SEC)
        {
            // While AppManager is waiting, the counter stays above the interval, so the refresh
            // runs on the first frame after the state changes.
            if (appManager.state == AppManager.STATE.CANT_UPDATE_WAITING) { return; }

            updateIntervalCount = 0;

            _updatePlayerSize();
        }
    }

    public void updatePlayerSizeAndDispDialog()
    {
        // 前回終了時との大きさの差を表示
        double sizeDiff = _getPlayerSizeDiffFromLastBoot();
        string sizeText = _getSizeText(sizeDiff);
        string name = FindObjectOfType<Player>().GetPlayerName();

        string title = isLangJa ? name + "が成長しました！" : "长大了！";
        string text = isLangJa ? "見ていなかった間に\n" + sizeText + "\n大きくなりました！" : name + "长大了" + sizeText + "！";

        // 表示するラベル変更
        DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);

        // 成長メッセージ表示
        DialogManager.Instance.ShowSubmitDialog(title, text, (bool result) =>
        {
            return;
        });
        Debug.Log(text);

        // サイズ反映
        timeManager.updateLastSaveDateString();
        // The last save time is refreshed here as well, after the difference above has already
        // been taken.
        _updatePlayerSize();
    }

    public void updatePlayerSizeOnly()
    {
        _updatePlayerSize();
    }

    private void _updatePlayerSize()
    {
        // 大きさ更新
        double size = _getCurrentPlayerSize();
        float playerScale = _getPlayerScale(size);
        float x = playerScale;

        if (player.GetComponent<Player>().isFlip)
        {
            x *= -1;
        }
        player.transform.localScale = new Vector3(x, playerScale, playerScale);

        sizeText.text = _getSizeText(size);

        // The button appears once the scale passes 5.3; raising the pool level divides the scale,
        // which can hide it again.
        poolChangeButton.gameObject.SetActive(playerScale > 5.3f);

        // 最終保存時間
        timeManager.updateLastSaveDateString();
    }

    public void updateDayText()
    {
        dayText.text = isLangJa ? _getDay() + "日目" : "天" + _getDay();
    }

    private int _getDay()
    {
        double totalSec = timeManager.getPassedSecFromFirstSaveDate();
        // Whole days elapsed plus one, so the first 86400 seconds are day 1 and second 90000 falls
        // on day 2.
        int day = (int)(totalSec / (24 * 60 * 60)) + 1;
        return day;
    }

    public int getDay()
    {
        return _getDay();
    }

    private double _getCurrentPlayerSize()
    {
        double totalSec = timeManager.getPassedSecFromFirstSaveDate();
        // Example: after 10 days, 10 × 0.014 = 0.14 plus the 0.2 starting size gives 0.34.
        double size = _getSizeFromSec(totalSec) + DEFAULT_SIZE;
        return size;
    }

    /**
     * playerのsizeに応じて、、playerのtransform.localScaleを返す
     */
    private float _getPlayerScale(double size)
    {
        // Pool level 0 divides by 1 and level 2 divides by 3, so a size of 0.6 at level 2 gives a
        // scale of 0.2.
        return (float)(size / (_getPoolLv() + 1));
    }

    // 最終保存時間と現在時刻の経過時間から前回終了時との大きさの差を取得
    private double _getPlayerSizeDiffFromLastBoot()
    {
        double spacingSec = timeManager.getPassedSecFromLastSaveDate();
        Debug.Log("前回から" + spacingSec + "秒経過");
        double size = _getSizeFromSec(spacingSec);
        return size;
    }

    // 経過秒数から、元のサイズから何cm増加しているか取得
    private double _getSizeFromSec(double sec)
    {
        // 1日(24*60*60秒)で1.4mm成長する
        double size = (sec / (24 * 60 * 60) * 0.0140f);
        return size;
    }

    // playerの大きさをテキストで取得
    public string getCurrentSizeText()
    {
        double size = _getCurrentPlayerSize();
        return _getSizeText(size);
    }

    /**
     * サイズからテキスト作成
     */
    private string _getSizeText(double size)
    {
        // Multiplies by 100 and formats with six decimals, so a size of 0.34 is shown as
        // 34.000000mm.
        return (size * 100).ToString("N6") + "mm";
    }

    private int _getPoolLv()
    {
        return PlayerPrefs.GetInt(poolLvSaveStringKey, 0);
    }

    private void _resetPoolLv()
    {
        PlayerPrefs.SetInt(poolLvSaveStringKey, 0);
    }

    /**
     * プール(飼育ケース)変更実行
    */
    public void incrementPoolLv()
    {
        StartCoroutine("_execIncrementPoolLv");
    }

    /// <summary>
    /// Fades to black, raises the pool level while the screen is dark, flashes a pale tint, fades
    /// clear over two seconds, and only then returns AppManager to NORMAL.
    /// </summary>
    private IEnumerator _execIncrementPoolLv()
    {
        FindObjectOfType<CameraFade>().StartFade(Color.black, 0.5f);
        yield return new WaitForSeconds(0.5f);

        PlayerPrefs.SetInt(poolLvSaveStringKey, _getPoolLv() + 1);

        Color fadeColor = new Color(0.9f, 1, 1f, 1);
        FindObjectOfType<CameraFade>().StartFade(fadeColor, 0.5f);
        yield return new WaitForSeconds(0.4f);

        FindObjectOfType<CameraFade>().StartFade(Color.clear, 2.0f);
        yield return new WaitForSeconds(2.0f);

        appManager.state = AppManager.STATE.NORMAL;
    }

    public void reset()
    {
        // Resets TimeManager and the pool level, the two inputs from which size, day count and
        // scale are derived.
        timeManager.reset();

        _resetPoolLv();
    }
}
