/*
 * Generic handler taking a sender object and a typed value, categorised Properties.
 */
using UnityEngine;

[dfEventCategory("Properties")]
public delegate void ValueChangedEventHandler<T>( object sender, T value );
