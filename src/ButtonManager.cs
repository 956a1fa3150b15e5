/*
 * Turns UI button presses into AppManager state changes. Water, picture and pool only set a state,
 * which AppManager.Update acts on in a later frame. Food and name act at once. Presses are ignored
 * unless the state is NORMAL, so a second action cannot start while one is pending.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour {
	private Player player;
	private AppManager appManager;

	public GameObject nameInputPanelPrefab;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		appManager = FindObjectOfType<AppManager> ();
	}

	/// <summary>
	/// Raises the button input event.
	/// </summary>
	/// <param name="buttonName">Button name.</param>
	public void OnButtonInput (string buttonName) {
		// Any dialog, waiting, death or reset state drops the press here.
		if (appManager.state != AppManager.STATE.NORMAL) {
			return;
		}

		switch (buttonName) {
		case "water":
			appManager.state = AppManager.STATE.WATER_CHANGE;
			break;
		case "picture":
			appManager.state = AppManager.STATE.PICTURE;
			break;
		case "pool":
			appManager.state = AppManager.STATE.POOL_LV_UP;
			break;
		case "food":
			FindObjectOfType<FoodManager>().PostFood ();
			break;
		case "option":
			break;
		case "reset":
			bool isLangJa = Application.systemLanguage == SystemLanguage.Japanese;
			DialogManager.Instance.SetLabel (Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);
			DialogManager.Instance.ShowSelectDialog (isLangJa ? "現在の" + Define.DEFAULT_PLAYER_NAME + "とお別れして新しい" + Define.DEFAULT_PLAYER_NAME + "を育てます。本当によろしいですか？" : 
				"你确定要抛弃现在的　" + Define.DEFAULT_PLAYER_NAME + "，然后重新养一只吗？　", delegate(bool result) {
				// Only a confirmed choice sets RESET, which makes AppManager delete all
				// PlayerPrefs and reload the scene; cancelling leaves the state unchanged.
				if (result) {
					appManager.state = AppManager.STATE.RESET;
				}
			});
			break;
		case "name":
			GameObject nameInputPanel = Instantiate(nameInputPanelPrefab);
			// Passing false keeps the prefab's own local layout under the canvas instead of
			// preserving its world position.
			nameInputPanel.transform.SetParent(GameObject.Find("Canvas").transform, false);
			break;

		default:
			break;
		}
	}
}
