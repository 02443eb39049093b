/*
 * On click, opens the parents dialog with the app id and the parents page address from Common.
 */
using UnityEngine;

public class ForParents : MonoBehaviour
{
    public void OnClick()
    {
        Debug.Log("DL--------> Show Parent");
        WJUtils.ShowForParentDialog(Common.THIS_APP_ID, Common.URL_FOR_PARENTS);
    }
}
