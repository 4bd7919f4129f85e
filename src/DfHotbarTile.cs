/*
 * Hotbar tile whose left click calls the held HotbarTile's OnClick.
 */
using UnityEngine;

public class DfHotbarTile : DfTile
{
    protected override void OnLeftClick(dfControl control, dfMouseEventArgs args)
    {
        if (Tile != null)
        {
            Tile.OnClick();
        }
    }
}
