/*
 * Maps an item's Icon index to a UV rectangle in an atlas of 64-pixel cells counted row by row
 * from the top. For example, in a 512x256 atlas, Icon 10 is row 1, column 2, which gives
 * Rect(0.25, 0.5, 0.125, 0.25).
 */
using LoE.Data;
using UnityEngine;

public static class InventoryExtensions
{
	public static Rect GetTexCoords(this Item item, Texture atlas)
	{
		int itemsPerRow = atlas.width/64;
		int maxRows = atlas.height/64;

		int itemRow = item.Icon/itemsPerRow;
		int itemColumn = item.Icon - (itemsPerRow*itemRow);

		float itemRowPer = ((float) 1.0/(float) itemsPerRow);
		float itemColumnPer = ((float) 1.0/(float) maxRows);

		float itemRowTexCoords = (float) (itemColumn*64)/(float) atlas.width;
		float itemColumnTexCoords = ((float) 1.0 - (((float) (itemRow*64)/(float) atlas.height))) - itemColumnPer;

		return new Rect(itemRowTexCoords, itemColumnTexCoords, itemRowPer, itemColumnPer);
	}
}
