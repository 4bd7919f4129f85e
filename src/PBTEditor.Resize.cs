using UnityEngine;

public partial class PBTEditor
{
    /// <summary>
    /// The "_|" handle in the bottom right corner of a window: held down with the left mouse button
    /// it resizes the window with the mouse, to no less than minWindowSize. Called inside the
    /// window function, before GUI.DragWindow.
    /// </summary>
    /// <param name="resizeStart">mouse position and window size where the drag began</param>
    private static Rect ResizeWindow(Rect windowRect, ref bool isResizing, ref Rect resizeStart, Vector2 minWindowSize)
    {
        // Window coordinates: the window's corner stays put while it grows, so the mouse's offset
        // from where the drag began is the change of size.
        gcDragRect.x = windowRect.width - gcDragRect.width;
        gcDragRect.y = windowRect.height - gcDragRect.height;
        Vector2 mouse = GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));

        if (!Input.GetMouseButton(0))
            isResizing = false;
        else if (!isResizing && Input.GetMouseButtonDown(0) && gcDragRect.Contains(mouse))
        {
            isResizing = true;
            resizeStart = new Rect(mouse.x, mouse.y, windowRect.width, windowRect.height);
        }

        if (isResizing)
        {
            windowRect.width = Mathf.Max(minWindowSize.x, resizeStart.width + mouse.x - resizeStart.x);
            windowRect.height = Mathf.Max(minWindowSize.y, resizeStart.height + mouse.y - resizeStart.y);
            // The mouse events of a resize are not for GUI.DragWindow, which would move the window.
            if (Event.current.isMouse)
                Event.current.Use();
        }

        GUI.Label(gcDragRect, gcDrag);
        return windowRect;
    }
}
