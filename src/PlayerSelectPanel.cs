/*
 * Lets the user pick a creature type. A positive id opens a confirmation dialog. On confirm, the
 * type is saved on Player, the mouth point is looked up, the new-creature dialog is shown and the
 * panel destroys itself.
 */
using UnityEngine;

public class PlayerSelectPanel : MonoBehaviour
{
    /// <summary>
    /// Decided once from the system language when the component is created.
    /// </summary>
    private bool isLangJa = Application.systemLanguage == SystemLanguage.Japanese;

    public void OnButtonClick(int typeId)
    {
        if (typeId > 0)
        {
            // 表示するラベル変更
            DialogManager.Instance.SetLabel(Define.NORMAL_DIALOG_SELECT_TEXT_1, Define.NORMAL_DIALOG_SELECT_TEXT_2, Define.NORMAL_DIALOG_SELECT_TEXT_3);


            // ダイアログ表示
            DialogManager.Instance.ShowSelectDialog(isLangJa ? "その" + Define.DEFAULT_PLAYER_NAME + "でよろしいですか？" : "你确定要养这只水母吗？" + Define.DEFAULT_PLAYER_NAME + "?", (bool result) =>
            {
                if (result)
                {
                    FindObjectOfType<Player>().SetPlayerType(typeId);
                    FindObjectOfType<Player>().SetPlayerGraphic();
                    FindObjectOfType<AppManager>().ShowNewDialog();

                    Destroy(this.gameObject);
                }

                return;
            });
        }
    }
}
