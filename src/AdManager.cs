/*
 * Instantiates one randomly chosen banner prefab on start; an empty list only logs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{
    public List<GameObject> banners = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        int cnt = banners.Count;
        if (cnt == 0) { Debug.Log("no ad prefab"); return; }

        // The integer overload excludes the maximum, so with 3 banners the index is 0, 1 or 2.
        int randIndex = Random.Range(0, cnt);
        Debug.Log("ad randIndex is " + randIndex);

        if (banners[randIndex] != null)
        {
            Instantiate(banners[randIndex]);
        }
    }
}
