/*
 * Delegate type taking one Texture2D and returning nothing.
 */
using UnityEngine;

public delegate void SetCutieMark( Texture2D cutieTexture );
