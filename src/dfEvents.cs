/*
 * Declares handler delegate types for control events, each tagged with a dfEventCategory name:
 * mouse, touch, keyboard, focus, animation, child controls or drag and drop. Most take the control
 * plus an args object.
 */
using UnityEngine;


[dfEventCategory("Mouse Input")]
public delegate void MouseEventHandler( dfControl control, dfMouseEventArgs mouseEvent );


[dfEventCategory("Mouse Input")]
public delegate void ControlMultiTouchEventHandler( dfControl control, dfTouchEventArgs touchData );


[dfEventCategory("Keyboard Input")]
public delegate void KeyPressHandler( dfControl control, dfKeyEventArgs keyEvent );


[dfEventCategory("Focus")]
public delegate void FocusEventHandler( dfControl control, dfFocusEventArgs args );


/// <summary>
/// Unlike the others, passes only a dfTweenPlayableBase sender and no control.
/// </summary>
[dfEventCategory("Animation Events")]
public delegate void TweenNotification(dfTweenPlayableBase sender);

[dfEventCategory("Child Controls")]
public delegate void ChildControlEventHandler( dfControl container, dfControl child );


[dfEventCategory("Drag and Drop")]
public delegate void  DragEventHandler( dfControl control, dfDragEventArgs dragEvent );
