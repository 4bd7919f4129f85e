/*
 * Delegate type for a method with no arguments and no result.
 */
using UnityEngine;

public delegate void GUIMethod();
