using UnityEngine;
using System;

/// <summary>
/// Keeps the first and the last save date, from which GrowManager derives the day count, the size
/// and the growth since the last boot.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private string firstSaveDateSaveKey = "firstSaveDate";
    private string lastSaveDateSaveKey = "lastSaveDate";

    public void updateLastSaveDateString()
    {
        _updateDateString(lastSaveDateSaveKey);
    }

    public double getPassedSecFromFirstSaveDate()
    {
        return _getPassedSecFromDate(firstSaveDateSaveKey);
    }

    public double getPassedSecFromLastSaveDate()
    {
        return _getPassedSecFromDate(lastSaveDateSaveKey);
    }

    public void reset()
    {
        _updateDateString(firstSaveDateSaveKey);
        _updateDateString(lastSaveDateSaveKey);
    }

    private void _updateDateString(string saveKey)
    {
        PlayerPrefs.SetString(saveKey, DateTime.Now.ToBinary().ToString());
    }

    // 保存日時と現在時刻の経過秒数
    private double _getPassedSecFromDate(string saveKey)
    {
        // A date not yet saved is saved as now first, so the first read is 0.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(saveKey)))
        {
            _updateDateString(saveKey);
        }
        DateTime date = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(saveKey)));

        return (DateTime.Now - date).TotalSeconds;
    }
}
