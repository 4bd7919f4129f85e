/*
 * Fallback section for types without their own class; it draws only a placeholder label.
 */
using UnityEngine;

namespace InfoBook
{
    class NullBookSection : BookSection
    {
        public override bool DrawPage(Rect pageArea, int pageNumber)
        {
            GUILayout.BeginArea(pageArea);
            GUILayout.Label("NULL BOOK SECTION");
            GUILayout.EndArea();

            return false;
        }
    }
}
