/*
 * Destroys its own GameObject when an animation event calls OnAnimationFinish.
 */
using UnityEngine;

public class Animation : MonoBehaviour
{
    /*
     * アニメーションが終わったら消去
     */
    private void OnAnimationFinish()
    {
        Destroy(this.gameObject);
    }
}
