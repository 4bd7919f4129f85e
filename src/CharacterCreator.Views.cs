using UnityEngine;
using LoE.Shared;

public partial class CharacterCreator
{
    Vector2 characterListScrollPos;

    /// <summary>
    /// The top view: the server's character list, each to pick for editing and playing, and a new
    /// pony. Once one is picked, the details view takes over until its Back button.
    /// </summary>
    void ChoosePonyView()
    {
        if (showCharacterDetails)
            DetailsPonyView();
        else
            CharacterList();

        // Selectors set in one go (pick, import, randomize) don't raise their change events. A new
        // race rebuilds the preview anyway; with the same race it is rebuilt here.
        if (reloadCharacterPreview)
        {
            reloadCharacterPreview = false;
            if (oldCharacterType == characterType)
                oldCharacterType = CharacterType.Unknown;
        }
    }

    void CharacterList()
    {
        Title("Characters");
        // The list is null until the server sends it, and again after a disconnect.
        if (netCharacters == null)
        {
            EGUI.Line(() => GUILayout.Label("Loading characters..."), 4);
            return;
        }

        characterListScrollPos = GUILayout.BeginScrollView(characterListScrollPos);
        for (int i = 0; i < netCharacters.Length; i++)
        {
            // The list index is the server's slot for the save RPC.
            int slot = i;
            PonyData pony = netCharacters[i];
            EGUI.Line(() =>
            {
                DrawRaceIcon(pony.race);
                if (GUILayout.Button(pony.name, GUILayout.Width(Screen.width / 5)))
                {
                    selectedNetCharacter = slot;
                    AssignSelectorsToPonyData(pony);
                    showCharacterDetails = true;
                }
            }, 4);
        }
        HorizontalDivider();
        EGUI.Line(() =>
        {
            if (GUILayout.Button("New Pony"))
            {
                // Slot -1 is a new character, which also frees the race choice.
                selectedNetCharacter = -1;
                characterName = string.Empty;
                AssignSelectorsToPonyData(GenerateRandomPony());
                showCharacterDetails = true;
            }
        }, 4);
        EGUI.Line(() =>
        {
            if (GUILayout.Button("Log Out"))
                NetworkMenu.Instance.Disconnect();
        }, 4);
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// A pony with every selector randomised and the current name. An existing character keeps its
    /// race, which may not change once made.
    /// </summary>
    PonyData GenerateRandomPony()
    {
        Color hair0 = RandomColor();
        Color hair1, eye;
        RandomTriad(hair0, out hair1, out eye);

        IconFile mane = RandomOf(manes.list);
        IconFile tail = RandomOf(tails.list);
        IconFile eyeShape = RandomOf(eyes.list);
        NameFile hoof = RandomOf(hooves.list);

        return new PonyData()
        {
            name = characterName,
            race = selectedNetCharacter > -1 ? characterType : (CharacterType)Random.Range(1, 4),
            gender = (Gender)RandomOf(genders.list),
            bodyColor = RandomPastel(),
            hairColor0 = hair0,
            hairColor1 = hair1,
            eyeColor = eye,
            hoofColor = RandomColor(),
            Mane = mane == null ? (short)0 : CharacterPropertiesLookupTables.GetManeIndex(mane.Filename),
            Tail = tail == null ? (short)0 : CharacterPropertiesLookupTables.GetTailIndex(tail.Filename),
            Eye = eyeShape == null ? (short)0 : CharacterPropertiesLookupTables.GetEyeIndex(eyeShape.Filename),
            Hoof = hoof == null ? (short)0 : CharacterPropertiesLookupTables.GetHoofIndex(hoof.Filename),
            CutieMarks = new CutieMark[]
            {
                RandomOf(cutieMarkArray),
                RandomOf(cutieMarkArray),
                RandomOf(cutieMarkArray),
            },
            BodySize = Random.Range(0.9f, 1.1f),
            HornSize = Random.Range(0.8f, 1.25f),
        };
    }

    static T RandomOf<T>(T[] list) where T : class
    {
        return list.Length == 0 ? null : list[Random.Range(0, list.Length)];
    }
}
