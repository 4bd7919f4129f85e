/*
 * Generic handler for a control and typed value, categorised Properties.
 */
using UnityEngine;

[dfEventCategory("Properties")]
public delegate void PropertyChangedEventHandler<T>( dfControl control, T value );
