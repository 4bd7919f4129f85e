/*
 * Contract whose one method returns a dfList of dfRenderData items.
 */
using UnityEngine;

public interface IDFMultiRender
{
	dfList<dfRenderData> RenderMultiple();
}
