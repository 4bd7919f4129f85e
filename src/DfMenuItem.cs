/*
 * Makes a clicked control open its SubMenu through the DfMenu that registered it; clicks are
 * ignored until SetMenu has been called, which DfMenu does in its Awake, and items with no SubMenu
 * do nothing.
 */
using UnityEngine;


[RequireComponent(typeof(dfControl))]
public class DfMenuItem : MonoBehaviour
{
    private dfControl _control;
    private DfMenu _menu;
    public DfMenu SubMenu;

    private void Awake ()
    {
        var control = GetComponent<dfControl>();
        if (control != null) {
            control.Click += ControlOnClick;
        }
    }

    private void ControlOnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (_menu != null)
        {
            DoClick();
        }
    }

    private void DoClick()
    {
        if (SubMenu != null)
        {
            _menu.OpenMenu(SubMenu);
        }
    }

    public void SetMenu(DfMenu dfMenuPanel)
    {
        _menu = dfMenuPanel;
    }
}
