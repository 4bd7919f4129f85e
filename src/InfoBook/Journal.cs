/*
 * Journal page of the info book: lists each entry of the static JournalEntries dictionary as a
 * bold title with its text below. The /listjournals chat command prints the same entries as
 * "title: text" lines.
 */
using System.Collections.Generic;
using System.Text;
using LoE.Shared;
using LoE.Shared.DataTypes;
using PNet;
using PNetU;
using UnityEngine;

namespace InfoBook
{
    public class Journal : BookSection
    {
        public static Dictionary<string, string> JournalEntries = new Dictionary<string, string>();
        private string _userNameSearch = string.Empty;
        private string _charNameSearch = string.Empty;

        static Journal()
        {
            // Counts Values, which is the same as the entry count, to choose between the listing
            // and the empty message.
            CommandHandler.Register("/listjournals", r =>
            {
                if (JournalEntries.Values.Count > 0)
                {
                    var str = new StringBuilder();
                    foreach (var j in JournalEntries)
                    {
                        str.AppendFormat("{0}: {1}\n", j.Key, j.Value);
                    }

                    return str.ToString();
                }

                return "No journal entries";
            });
        }

        public override bool DrawPage(Rect pageArea, int pageNumber)
        {
            GUILayout.BeginArea(pageArea);
            
            GUILayout.Label("Journal Entries");
            GUILayout.Space(15);

            foreach (var j in JournalEntries)
            {
                GUILayout.BeginHorizontal();
                // The bold tags only take effect if the label style has rich text enabled.
                GUILayout.Label("<b>" + j.Key + "</b>");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.Space(5);

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label(j.Value);
                GUILayout.EndHorizontal();

                GUILayout.Space(20);
            }

            GUILayout.EndArea();

            // Always false, so the journal never asks to turn to the next page.
            return false;
        }
    }
}
