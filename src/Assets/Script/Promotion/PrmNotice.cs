/*
 * Sets up a notice panel that has no content of its own through InitData, HandleData and
 * InitPanel, and shows or hides it by moving it between the origin and one unit along z.
 */
using UnityEngine;

public class PrmNotice : Promotion
{
    private void InitData()
    {
        HandleData();
    }

    void HandleData()
    {
        InitPanel();
    }

    void InitPanel()
    {
    }

    #region Custom

    void ShowPanel(bool isShow)
    {
        if(isShow)
        {
            transform.localPosition = Vector3.zero;
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

    #endregion
}
