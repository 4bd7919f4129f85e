/*
 * Runs a character-creation screen in which IMGUI color choosers and horizontal spinners hold the
 * race, colors, parts, talent marks, sizes and name, while Update builds and recolors a preview
 * model from them. Spinner and color events push each change onto the preview's components. A
 * change of race, or a handler resetting oldCharacterType, makes the next Update destroy and
 * re-instantiate the model. GeneratePonycode packs the same selections into a fixed bit layout and
 * ImportPonycode unpacks it through the shared bits/index cursor, so the field order and widths in
 * the two must match exactly. Saving sends a PonyData over the network and shows a static busy box
 * that CloseBusyInfo dismisses, while a transition value from 0 to 1 slides the panels and the
 * camera viewport between the options view and a full preview.
 */
using UnityEngine;
using System.Collections;
using System;
using Athena.Enums;
using Athena;
using Athena.Serializers;
using LoE.Data;
using LoE.Shared;
using UEx;

using System.Text;
using System.Text.RegularExpressions;

using System.Collections.Generic;
using System.Linq;
using CGS;

/// <summary>
/// This script takes the user generated pony and converts it into an instantiated prefab. It links to our data structure and instantiates the correct prefab.
/// </summary>

public partial class CharacterCreator : MonoBehaviour
{
    #region SerializeField
    /// <summary>
    /// The click radius and center are copied onto the SphereCollider that Update adds to each new
    /// preview model, and the spawn position and Euler rotation place that model when it is
    /// instantiated.
    /// </summary>
    [SerializeField]
    private float previewSpawnClickRadius;
    [SerializeField]
    private Vector3 previewSpawnClickCenter;
    [SerializeField]
    private Vector3 previewSpawnSpawnPosition;
    [SerializeField]
    private Vector3 previewSpawnSpawnRotation;
    #endregion
    
    #region Public Variables
    public Texture colorPicker;
    public Texture leftTextBorder;
    public Texture rightTextBorder;
    public Texture leftArrow;
    public Texture rightArrow;
    public Texture horizontalDivider;

    public Texture earthIcon;
    public Texture unicornIcon;
    public Texture pegasusIcon;
    public Texture mooseIcon;
    public Texture trashIcon;
    public Texture backIcon;

    public Texture descriptionBox;
    public Texture characterViewBorder;

    /// <summary>
    /// The two halves of the name are edited in separate text fields and joined by characterName;
    /// FormatName strips whitespace from each half, which keeps the single-space split in the
    /// setter consistent.
    /// </summary>
    string firstName;
    string lastName;
    string characterName
    {
        get
        {
            // An empty half drops the separator, so the halves "Ann" and "" give "Ann" rather than
            // "Ann ".
            if (firstName == string.Empty)
            {
                return lastName;
            }
            if (lastName == string.Empty)
            {
                return firstName;
            }
            return firstName + " " + lastName;
        }

        set
        {
            //Input will always be "Firstname Lastname"
            var splitName = value.Split(' ');
            // Only the first two space-separated words are kept: "Ann Lee Marie" stores "Ann" and
            // "Lee", and a name without a space clears lastName.
            firstName = splitName[0];
            lastName = splitName.Length >= 2 ? splitName[1] : string.Empty;
        }
    }

    CharacterType oldCharacterType = CharacterType.Unknown;
    CharacterType characterType;
    /// <summary>
    /// Converts between the enum and the zero-based race grid index; for example, grid index 0 is
    /// stored as enum value 1, and enum value 3 reads back as index 2.
    /// </summary>
    int intCharType
    {
        get
        {
            //Since unknown can not be displayed, this subtracts 1 from characterType when it is converted into an Int.
            //This prevents messing with our original CharacterType enum
            return (int)characterType - 1;
        }

        set
        {
            // Change the characterType
            this.characterType = (CharacterType)(byte)(value + 1);
        }
    }

    /// <summary>
    /// Each chooser raises colorChanged, and the handlers attached in Start apply that color to the
    /// preview; hairColors[0] drives hair channel 0 and hairColors[1] drives channel 1 of both mane
    /// and tail.
    /// </summary>
    ColorChooser bodyColor;
    ColorChooser[] hairColors;
    ColorChooser eyeColor;
    ColorChooser hoofColor;

    /// <summary>
    /// The Selected entry of each spinner is what every PonyData here is built from, and the
    /// selectionChanged handlers set in Start update the preview.
    /// </summary>
    HorizontalSpinner<IconFile> manes;
    HorizontalSpinner<IconFile> tails;
    HorizontalSpinner<IconFile> eyes;
    HorizontalSpinner<NameFile> hooves;
    /// <summary>
    /// All three talent-mark spinners share one array and all three are encoded and saved, but only
    /// the first has an on-screen control and a preview handler.
    /// </summary>
    HorizontalSpinner<CutieMark>[] cutieMarks;
    HorizontalSpinner<Enum> genders;

    bool reloadCharacterPreview;
    /// <summary>
    /// Gates the right-hand frame drawn by DrawBorderAndDescription and the Switch button in OnGUI;
    /// the Back button clears it.
    /// </summary>
    bool showCharacterDetails;

    public GUISkin skin;
    public GUISkin descriptionBoxSkin;
    #endregion

    #region Private Variables
    /// <summary>
    /// ToString supplies the spinner label, so hooves show as "Hoof 1", "Hoof 2", while Filename
    /// keeps the resource name used for index lookups.
    /// </summary>
    private class NameFile
    {
        public string Name;
        public string Filename;
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Icon is null when no matching "_icon" texture loads, and the shared icon drawer then shows a
    /// "( ? )" box instead.
    /// </summary>
    private class IconFile
    {
        public Texture Icon;
        public string Filename;
    }

    /// <summary>
    /// The instantiated preview model; Update replaces it whenever a rebuild is due and rescales it
    /// every frame.
    /// </summary>
    GameObject previewSpawn;

    /// <summary>
    /// These are taken from the current preview in Update and stay null until the first preview
    /// exists, which is why the handlers test them before use.
    /// </summary>
    CutieMarkLoader cutieMarkLoader;
    BodyColorer bodyColorer;
    HairColorer maneColorer;
    HairColorer tailColorer;
    /// <summary>
    /// Set when a new mane or tail is spawned, so that the next Update reapplies both hair colors
    /// to the new parts.
    /// </summary>
    bool appendageChanged;
    
    /// <summary>
    /// Slider values, 0.9 to 1.1 for the body and 0.8 to 1.25 for the horn or wings, applied on
    /// every Update and encoded as raw float bits in the PonyCode.
    /// </summary>
    float bodySize = 1;
    float hornSize = 1;

    /// <summary>
    /// While true, OnGUI eases transition toward 0 and shows the options; while false it eases
    /// toward 1.
    /// </summary>
    bool showOptions = true;

    #region Web Variables

    // List of all the characters contained in the NET_PlayerManager (but cached only when an update is sent from the server), used to display the characters on the menu.
    public static PonyData[] _netCharacters = null;
    /// <summary>
    /// Replacing the list also ends any busy state, so a server update of the characters dismisses
    /// the "Please wait" box.
    /// </summary>
    public static PonyData[] netCharacters
    {
        get
        {
            return _netCharacters;
        }
        set
        {
            _netCharacters = value;
            CloseBusyInfo();
        }
    }

    // Currently-selected character
    int selectedNetCharacter;
    /// <summary>
    /// Fixed bits in a PonyCode before the name: 2 for race, 5 × 24 for colors, 3 × 8 for mane,
    /// tail and eye, 5 for hoof, 3 × 10 for talent marks, 2 for gender and 2 × 32 for the sizes,
    /// which sums to 247.
    /// </summary>
    int dataLength = 247;

    /// <summary>
    /// Shared cursor for AddBits and GetBits; each encode or decode creates a new bits array and
    /// resets index to 0 first.
    /// </summary>
    BitArray bits;
    int index;

    #endregion
    #endregion

    #region Busy Handling
    /// <summary>
    /// Busy exactly while a close action is registered; the close action sets itself to null, so
    /// closing the box makes this false again.
    /// </summary>
    private static bool IsBusy
    {
        get
        {
            return infoCloseAction != null;
        }
    }
    /// <summary>
    /// Static, so the busy state is shared across instances; only one no-longer-busy callback is
    /// kept, and a later BusyInfo replaces it.
    /// </summary>
    static Action<string> infoCloseAction = null;
    static Action noLongerBusy = null;

    /// <summary>
    /// Display a "Please wait" info box until the busy handler is no longer busy.
    /// </summary>
    /// <param name="message">Message to display under "Please wait"</param>
    /// <param name="onNoLongerBusy">To do when no longer busy.</param>
    static void BusyInfo(string message, Action onNoLongerBusy)
    {
        // The delegate returned by MessageBox.Info is kept inside the close action, which calls it
        // and then clears itself.
        var kill = MessageBox.Info("Please wait", message);
        infoCloseAction += s =>
        {
            kill();
            infoCloseAction = null;
        };
        noLongerBusy = onNoLongerBusy;
    }

    /// <summary>
    /// Closes the busy information ("Please wait" as per BusyInfo)
    /// </summary>
    public static void CloseBusyInfo()
    {
        if (infoCloseAction == null) return;// Not busy
        // isSaving is cleared before the box closes, so the Play and Back buttons work again; the
        // no-longer-busy callback runs after the box is gone.
        isSaving = false;
        infoCloseAction(string.Empty);
        if (noLongerBusy != null)
        {
            noLongerBusy();
        }
    }
    #endregion

    /// <summary>
    /// The choosers are created in Awake so that Start, which attaches their colorChanged handlers,
    /// finds them already built.
    /// </summary>
    void Awake()
    {
        // Initialize the color choosers
        bodyColor = new ColorChooser(name: "Body Color", colorPicker: colorPicker);
        hairColors = new[]{
            new ColorChooser(name: "Primary Hair Color", colorPicker: colorPicker),
            new ColorChooser(name: "Secondary Hair Color", colorPicker: colorPicker),
        };
        eyeColor = new ColorChooser(name: "Eye Color", colorPicker: colorPicker);
        hoofColor = new ColorChooser(name: "Hoof Color", colorPicker: colorPicker);
    }

    /// <summary>
    /// Kept after Start because ImportPonycode looks up talent marks by ID in this array.
    /// </summary>
    CutieMark[] cutieMarkArray;

    // Use this for initialization
    void Start()
    {
        // Get a list of all the CutieMarks, and assign that to the cutie mark spinners
        {
            // Generate the cutie mark array
            cutieMarkArray = StaticData.CutieMarks.Values.ToArray();
        }


        // Shared by the mane, tail and eye spinners: a 56×56 box with the icon, or a placeholder
        // when no texture loaded.
        Action<IconFile> iconDrawer = m =>
            {
                if (m.Icon == null) GUILayout.Box("( ? )");
                else GUILayout.Box(m.Icon, GUILayout.Width(56), GUILayout.Height(56));
            };
        // Each lookup-table entry becomes an IconFile whose Filename is that entry, so
        // GetManeIndex and GetMane can convert between spinner entries and stored indexes.
        manes = new HorizontalSpinner<IconFile>(LeftArrow, RightArrow, CharacterPropertiesLookupTables.Manes.Select(
            a => new IconFile()
            {
                Icon = UEx.Resources.Load<Texture>("Manes/" + a + "_icon"),
                Filename = a,
            }
            ).ToArray(), iconDrawer);

        tails = new HorizontalSpinner<IconFile>(LeftArrow, RightArrow, CharacterPropertiesLookupTables.Tails.Select(
            a => new IconFile()
            {
                Icon = UEx.Resources.Load<Texture>("Tails/" + a + "_icon"),
                Filename = a,
            }
            ).ToArray(), iconDrawer);

        eyes = new HorizontalSpinner<IconFile>(LeftArrow, RightArrow, CharacterPropertiesLookupTables.EyeShapes.Select(
            e => new IconFile()
            {
                Icon = UEx.Resources.Load<Texture>("Eyes/" + e + "_icon"),
                Filename = e,
            }
            ).ToArray(), iconDrawer);

        // The Select lambda captures this counter and advances it as ToArray enumerates, giving
        // the labels "Hoof 1", "Hoof 2" and so on in load order.
        int i = 0;

        NameFile[] hoovesNames = UEx.Resources.LoadAll("Hooves", typeof(GameObject)).Select(
            a => new NameFile()
            {
                Name = "Hoof " + (++i),
                Filename = a.name
            }).ToArray();

        hooves = new HorizontalSpinner<NameFile>(LeftArrow, RightArrow, hoovesNames, 128);

        cutieMarks = new HorizontalSpinner<CutieMark>[]{
			new HorizontalSpinner<CutieMark>(LeftArrow, RightArrow, cutieMarkArray, cutieMark => cutieMark.Name, 156), 
            new HorizontalSpinner<CutieMark>(LeftArrow, RightArrow, cutieMarkArray, cutieMark => cutieMark.Name, 156), 
            new HorizontalSpinner<CutieMark>(LeftArrow, RightArrow, cutieMarkArray, cutieMark => cutieMark.Name, 156)
		};

        // Every Gender value is boxed as Enum so the spinner can show its name; readers cast
        // Selected back to Gender.
        genders = new HorizontalSpinner<Enum>(LeftArrow, RightArrow, ((Gender[])Enum.GetValues(typeof(Gender)))
            .Select(a => (Enum)a)
            .ToArray(), 80);

        // Recolors the body and the appendages, and does nothing until a preview has supplied the
        // components.
        bodyColor.colorChanged += () =>
        {
            if (bodyColorer) bodyColorer.SetColor(bodyColor.color);
            if (cSpawner) cSpawner.SetAppendageBodyColors(bodyColor.color);
        };
        // Mane and tail colorers are fetched on each change because a new mane or tail replaces
        // the old parts; any exception, for example with no preview yet, is swallowed and the
        // color is reapplied later by Update.
        hairColors[0].colorChanged += () =>
        {
            try
            {
                maneColorer = cSpawner.Mane.GetComponent<HairColorer>();
                if (maneColorer) maneColorer.SetColor(hairColors[0].color, 0);
                tailColorer = cSpawner.Tail.GetComponent<HairColorer>();
                if (tailColorer) tailColorer.SetColor(hairColors[0].color, 0);
            }
            catch { }
        };
        // Channel 1 is applied the same way, but each SetColor has its own try, so a failure on
        // the mane still lets the tail be colored.
        hairColors[1].colorChanged += () =>
        {
            try
            {
                maneColorer = cSpawner.Mane.GetComponent<HairColorer>();
                if (maneColorer)
                {
                    try
                    {
                        maneColorer.SetColor(hairColors[1].color, 1);
                    }
                    catch
                    {
                    }
                }

                tailColorer = cSpawner.Tail.GetComponent<HairColorer>();
                if (tailColorer)
                {
                    try
                    {
                        tailColorer.SetColor(hairColors[1].color, 1);
                    }
                    catch
                    {
                    }
                }
            }
            catch { }
        };
        eyeColor.colorChanged += () =>
        {
            if (bodyColorer) bodyColorer.SetEyeColor(eyeColor.color);
        };
        hoofColor.colorChanged += () =>
        {
        };
        // Only the first talent mark is drawn on the preview, loaded by its file path.
        cutieMarks[0].selectionChanged += () =>
        {
            if (cutieMarkLoader) cutieMarkLoader.LoadCutieMark(cutieMarks[0].Selected.Filepath);
        };
        // A freshly spawned mane or tail has no hair colors yet, so the flag makes the next Update
        // reapply both.
        manes.selectionChanged += () =>
        {
            if (cSpawner) cSpawner.SpawnMane("Manes/" + manes.Selected.Filename);
            appendageChanged = true;
        };
        tails.selectionChanged += () =>
        {
            if (cSpawner) cSpawner.SpawnTail("Tails/" + tails.Selected.Filename);
            appendageChanged = true;
        }; 
        // Eye shape and gender feed the PonyData that picks the model, so resetting
        // oldCharacterType forces a rebuild even though the race is unchanged.
        eyes.selectionChanged += () =>
        {
            oldCharacterType = CharacterType.Unknown;
        };
        genders.selectionChanged += () =>
        {
            oldCharacterType = CharacterType.Unknown;
        };
        hooves.selectionChanged += () =>
        {
        };
    }

    /// <summary>
    /// At 0 the options panel and the offset camera view show, and at 1 the panels are hidden and
    /// the camera fills the screen; OnGUI moves it by Time.deltaTime, so a full swing takes about
    /// one second.
    /// </summary>
    float transition = 0f;
    Vector2 scrollPos;

    CharacterAppendageSpawner cSpawner;

    public Camera cam;

    void Update()
    {
        // Reapplying hair colors waits one frame after a spawn, and calling the handlers directly
        // uses the same code as a color pick.
        if (appendageChanged)
        {
            appendageChanged = false;
            hairColors[0].colorChanged();
            hairColors[1].colorChanged();
        }

        // Any mismatch, whether from a new race pick or from a handler resetting oldCharacterType,
        // destroys the old model before a new one is built.
        if (oldCharacterType != characterType)
        {
            if (previewSpawn)
            {
                Destroy(previewSpawn);
            }
            // With no race there is no model to show, and recording Unknown stops this branch from
            // running every frame.
            if (characterType == CharacterType.Unknown)
            {
                oldCharacterType = characterType;
                return;
            }

            // The snapshot keeps the selected race, Changeling included, for the model lookup and
            // for the appendage spawner.
            var data = new PonyData()
            {
                race = characterType,
                gender = (Gender)genders.Selected,
                Eye = CharacterPropertiesLookupTables.GetEyeIndex(eyes.Selected.Filename),
                Mane = CharacterPropertiesLookupTables.GetManeIndex(manes.Selected.Filename),
                Tail = CharacterPropertiesLookupTables.GetTailIndex(tails.Selected.Filename),
                bodyColor = bodyColor.color,
                eyeColor = eyeColor.color,
                hairColor0 = hairColors[0].color,
                hairColor1 = hairColors[1].color,
                HornSize = hornSize,
            };
            // Changeling becomes Earth only after the snapshot, so the model still comes from the
            // Changeling data while the selectors and the next comparison see Earth.
            if (characterType == CharacterType.Changeling)
                characterType = CharacterType.Earth;
            previewSpawn = Instantiate(CharacterPropertiesLookupTables.GetCharacterModel(data), previewSpawnSpawnPosition, Quaternion.Euler(previewSpawnSpawnRotation)) as GameObject;
            
            this.Assert(previewSpawn != null, "previewSpawn == null");
            // The sphere collider gives the preview a click target, and RotatePreviewObject is
            // added next to it.
            SphereCollider c = previewSpawn.AddComponent<SphereCollider>();
            c.radius = previewSpawnClickRadius;
            c.center = previewSpawnClickCenter;
            previewSpawn.AddComponent<RotatePreviewObject>();
            oldCharacterType = characterType;

            // Components are fetched again from the new model, and the spawner receives the
            // snapshot so that its parts match.
            cutieMarkLoader = previewSpawn.GetComponent<CutieMarkLoader>();
            bodyColorer = previewSpawn.GetComponent<BodyColorer>();
            cSpawner = previewSpawn.GetComponent<CharacterAppendageSpawner>();
            cSpawner.PonyData = data;

            // The new model starts with none of the current settings, so calling these handlers
            // directly pushes the body color, eye color and talent mark onto it.
            bodyColor.colorChanged();
            eyeColor.colorChanged();
            cutieMarks[0].selectionChanged();
        }
        // Scale and appendage size are applied every frame, so slider moves show without a
        // rebuild.
        if (previewSpawn)
        {
            previewSpawn.transform.localScale = Vector3.one * bodySize;
        }
        if (cSpawner) cSpawner.SetAppendageSize(hornSize);
    }

    /// <summary>
    /// Draws the left panel with a background that fades as 1 - transition, then the right-hand
    /// frame, then steps transition and the camera viewport.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skin;

        GUILayout.BeginArea(new Rect(0, 0, Screen.width / 2, Screen.height));

        GUI.color = new Color(1, 1, 1, 1 - transition);
        GUI.Box(new Rect(0, 0, Screen.width / 2, Screen.height), string.Empty);
        GUI.color = Color.white;

        ChoosePonyView();
        GUILayout.EndArea();

        if (showCharacterDetails)
            DrawBorderAndDescription();

        GUI.color = Color.white;
        // Update cam position
        if (showCharacterDetails && GUI.Button(new Rect(0, 0, 64, 24), "Switch"))
        {
            // The toggle is ignored mid-swing, so each animation finishes before it can reverse.
            if (transition == 0f || transition == 1f) showOptions = !showOptions;
        }

        if (showOptions && transition > 0f)
        {
            transition = Math.Max(transition - Time.deltaTime, 0f);

            // t is 1 at transition 0, so the viewport starts at 57% of the width and 30% of the
            // height; halfway, t = 0.5 gives (0.285, 0.15), and at transition 1 it starts at the
            // corner.
            float t = 1 - transition;
            cam.rect = new Rect(0.57f * t, 0.3f * t, 1f, 1f);

            if (transition == 0f)
            {
                // The preview is moved back to the origin once the swing ends.
                previewSpawn.transform.position = new Vector3(0, 0, 0);
            }
        }
        else if (!showOptions && transition < 1f)
        {
            transition = Math.Min(transition + Time.deltaTime, 1f);
            float t = 1 - transition;
            cam.rect = new Rect(0.57f * t, 0.3f * t, 1f, 1f);

            if (transition == 1f)
            {
                previewSpawn.transform.position = new Vector3(0, 0, 0);
            }
        }
    }

    bool windowOpen = false;
    /// <summary>
    /// Draws the scrolling options column, whose area slides left by transition × half the screen
    /// width, so it is fully off screen at 1.
    /// </summary>
    void DetailsPonyView()
    {
        GUI.color = new Color(1, 1, 1, 1 - transition);
        GUILayout.BeginArea(new Rect(-transition * Screen.width * 0.5f, 0, Screen.width / 2, Screen.height));
        scrollPos = GUILayout.BeginScrollView(scrollPos);

        {
            float x = Screen.width * 0.06f;
            GUI.Label(new Rect(x, -2, 102, 36), "PonyCode:");
            // windowOpen blocks a second Import or Export dialog until the callbacks of the open
            // one clear it.
            if (GUI.Button(new Rect(x - 32, 32, 80, 30), "Import") && !windowOpen)
            {
                windowOpen = true;
                MessageBox.TextBoxTwoButton("Paste the PonyCode",
                    "Paste your PonyCode into the text box below.\n\n" +
                        "NOTE: This will overwrite your current pony. Make sure you've saved first!",
                    "Ok", "Cancel",
                    (string ponycode) =>
                    {
                        // Whatever text was pasted is handed to ImportPonycode, which reports
                        // invalid codes itself.
                        ImportPonycode(ponycode);
                        windowOpen = false;
                    },
                    (string ponycode) =>
                    {
                        windowOpen = false;
                    }, 128);
            }

            if (GUI.Button(new Rect(x + 60, 32, 80, 30), "Export") && !windowOpen)
            {
                windowOpen = true;
                MessageBox.CopyBox("Copy the PonyCode", "Please select and copy the following PonyCode:", GeneratePonycode(characterName),
                    () =>
                    {
                        windowOpen = false;
                    }, 56);
            }

            float x2 = Screen.width / 2 - x;
            GUI.Label(new Rect(x2 - 120, -2, 102, 30), "Randomize:");
            if (GUI.Button(new Rect(x2 - 150, 32, 80, 30), "Name"))
            {
                // Assigning through the property splits the generated name into its first and last
                // halves.
                characterName = GenerateRandomName();
            }
            if (GUI.Button(new Rect(x2 - 58, 32, 80, 30), "Pony"))
            {
                //Save the current name so we aren't overwriting it.
                //characterName is assigned to the full name so we have to assign the name back
                string current_name = characterName;

                AssignSelectorsToPonyData(GenerateRandomPony());

                //Now we reassign it back
                characterName = current_name;
            }
        }

        Title("Name");
        EGUI.BeginLine(() =>
        {
            // Each half passes through FormatName on every GUI pass, so digits and spaces
            // disappear as they are typed and the first letter is capitalized.
            firstName = FormatName(GUILayout.TextField(firstName, GUILayout.MaxWidth(Screen.width / 6)));
        }, 0);
        EGUI.EndLine(() =>
        {
            lastName = FormatName(GUILayout.TextField(lastName, GUILayout.MaxWidth(Screen.width / 6)));
        }, 4);
        EGUI.Line(() =>
        {
            if (GUILayout.Button("Check Name"))
            {
                // Sends the composed first and last name to the server in an RPC.
                PNetU.Net.RPC(3, new PNet.INetSerializable[] { new PNet.StringSerializer(characterName) });
            }
        }, 4);

        Title("Race");
        Rect sqr = new Rect();

        EGUI.Line(() =>
        {
            GUILayout.Box(string.Empty);
            sqr = GUILayoutUtility.GetLastRect();
        }, 4);

        // The grid is three square cells plus 20 pixels wide and centered on the box's original x;
        // a 40-pixel-high box gives a width of 140, shifted 70 to the left.
        sqr.width = sqr.height * 3f + 20;
        sqr.x -= sqr.width * 0.5f;

        GUI.Label(new Rect(sqr.x - 10, sqr.y - 5, sqr.width + 20, sqr.height + 10), string.Empty, "button");
        int oldCharTypeInt = intCharType;
        intCharType = GUI.SelectionGrid(sqr, intCharType, new Texture[]{earthIcon, unicornIcon, pegasusIcon}, 3, "raceSelect");
        // A value above -1 in selectedNetCharacter locks the race: the grid's new value is
        // reverted and a message is shown.
        if (selectedNetCharacter > -1 && oldCharTypeInt != intCharType)
        {
            intCharType = oldCharTypeInt;
            MessageBox.OK("Sorry", "You aren't allowed to change your race after you've made your character.");
        }
        // This second grid is drawn over the first with text labels, and its return value is
        // discarded, so it only renders.
        GUI.SelectionGrid(sqr, intCharType, new string[]{string.Empty, " ", string.Empty}, 3, "raceSelect");

        Title("Gender");
        EGUI.Line(genders.OnGUI, 4);

        Title("Eyes");
        EGUI.Line(eyes.OnGUI, 4);
        EGUI.Line(eyeColor.OnGUI, 4);

        Title("Talent Mark");
        EGUI.Line(cutieMarks[0].OnGUI, 4);

        Title("Body");
        EGUI.Line(() =>
        {
            GUILayout.Label("Size:");
            bodySize = GUILayout.HorizontalSlider(bodySize, 0.9f, 1.1f, GUILayout.Width(100));
        }, 4);
        EGUI.Line(() =>
        {
            GUILayout.Label("Horn/Wing size:");
            hornSize = GUILayout.HorizontalSlider(hornSize, 0.8f, 1.25f, GUILayout.Width(100));
        }, 4);
        EGUI.Line(bodyColor.OnGUI, 4);

        Title("Mane");
        EGUI.Line(manes.OnGUI, 4);

        Title("Tail");
        EGUI.Line(tails.OnGUI, 4);

        Title("Hair Colors");
        EGUI.Line(hairColors[0].OnGUI, 4);
        EGUI.Line(hairColors[1].OnGUI, 4);

        Title("Hooves");
        EGUI.Line(hooves.OnGUI, 4);
        EGUI.Line(hoofColor.OnGUI, 4);

        GUILayout.EndScrollView();

        GUILayout.EndArea();
    }

    Vector2 descriptionScrollPos = default(Vector2);
    public static bool isSaving = false; // When saving, this is used to check if it is okay to save.

    /// <summary>
    /// Draws the right-hand frame: the border, a race description box that sinks off screen as
    /// transition rises, and the Back and Play buttons.
    /// </summary>
    private void DrawBorderAndDescription()
    {
        GUI.color = new Color(1, 1, 1, 1 - transition);
        GUI.Box(new Rect(Mathf.Floor(Screen.width / 2f), Mathf.Floor(Screen.height * 0.8f), Screen.width, Screen.height), string.Empty);

        GUI.DrawTexture(new Rect(Screen.width * 0.477f, 0, Screen.width * 0.523f + 5, Screen.height * 0.8f), characterViewBorder);

        //calculates the position of the box
        float h = Screen.height * 0.3f;
        float w = Screen.width / 2f;
        // At transition 0 the box fills the bottom 30% of the screen, and at 1 its top is pushed
        // down by another 30% of the height, to the bottom edge.
        Rect descrBoxPos = new Rect(Screen.width - w, Screen.height - h + (Screen.height * 0.3f) * transition, w, h);

        // Create the box's rectangle
        Rect descrBoxInternalPos = new Rect(descrBoxPos.x + 18, descrBoxPos.y + 18, descrBoxPos.width - 36, descrBoxPos.height - 36);

        GUI.skin = descriptionBoxSkin;
        GUI.Box(descrBoxPos, string.Empty);

        GUILayout.BeginArea(descrBoxInternalPos);

        descriptionScrollPos = GUILayout.BeginScrollView(descriptionScrollPos);

        // Only the three playable races have text, and any other value leaves the box empty.
        switch (characterType)
        {
            case CharacterType.Earth:
                GUILayout.Label("Earth ponies grow food for all of Equestria. " +
                                "They can carry many items at a time and have higher defensive capabilities. " +
                                "Earth ponies also work very well with animals in combat.");
                break;

            case CharacterType.Unicorn:
                GUILayout.Label("Unicorns have the ability to cast spells and perform great feats with magic. " +
                                "They often have spells for every occasion – offensive, defensive, or even just for fun! " +
                                "Their high offensive power comes at the price of poor defensive capabilities. " +
                                "Unicorns may want to keep their distance from enemies!");
                break;

            case CharacterType.Pegasus:
                GUILayout.Label("Pegasi can manipulate the weather and fly. " +
                                "They move and attack faster than other races. " +
                                "Pegasi learn a variety of aerial tricks and maneuveers for navigating the skies, and their extra speed allows for many rapid attacks against foes.");
                break;
        }

        GUILayout.EndScrollView();

        GUILayout.EndArea();

        #region Saving and Switching View

        GUI.skin = skin;
        // Back works only while the options are fully shown and no save is running.
        if (GUI.Button(new Rect(Screen.width / 2f + 5, 5, 50, 30), "Back") && !isSaving)
        {
            if (transition == 0f) showCharacterDetails = false;
        }

        if (!isSaving && GUI.Button(new Rect(Screen.width - 60, 5, 55, 30), "Play"))
        {
            if (!isSaving)
            {
                if (transition == 0f)
                {
                    if (!isSaving)
                    {
                        // isSaving blocks both buttons until CloseBusyInfo clears it.
                        isSaving = true;
                        Debug.Log("doing save");
                        SaveCharacter();
                        // joined has to be assigned before the lambda that unsubscribes it can
                        // capture it; that lambda removes itself on the first room change, so it
                        // runs once.
                        Action<string> joined = _ => { };
                        joined = r =>
                        {
                            CloseBusyInfo();
                            PNetU.Net.OnRoomChange -= joined;

                            CInput.QuickEnable();
                        };
                        PNetU.Net.OnRoomChange += joined;

                        // The busy box stays open until the room-change handler or a new character
                        // list calls CloseBusyInfo.
                        BusyInfo("Saving character...", () => { });
                    }
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Returns a random name.
    /// </summary>
    public static string GenerateRandomName()
    {
        return NamesList.RandomName(new System.Random());
    }

    /// <summary>
    /// Generate ponycode based off of the actual data. Ponycode represents the pony and its properties with a Base64 string. MOST COMPLEX FUNCTION YET!
    /// </summary>
    string GeneratePonycode(string text)
    {
        // Sized for the fixed fields plus 6 bits per name character, rounded up to whole bytes. For
        // example, a 10-character name gives 247 + 60 = 307 bits, so 312. The padding bits stay set.
        bits = new BitArray((characterName.Length * 6 + dataLength + 7) / 8 * 8, true);
        index = 0;

        // An unselected mane, tail, eye or hoof is encoded as index 0.
        PonyData pony = new PonyData()
        {
            name = characterName,
            race = characterType,
            hairColor0 = hairColors[0].color,
            hairColor1 = hairColors[1].color,
            bodyColor = bodyColor.color,
            eyeColor = eyeColor.color,
            hoofColor = hoofColor.color,
            Mane = manes.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetManeIndex(manes.Selected.Filename),
            Tail = tails.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetTailIndex(tails.Selected.Filename),
            Eye = eyes.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetEyeIndex(eyes.Selected.Filename),
            Hoof = hooves.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetHoofIndex(hooves.Selected.Filename),
            CutieMarks = new CutieMark[]
            {
                cutieMarks[0].Selected,
                cutieMarks[1].Selected,
                cutieMarks[2].Selected,
            },
            gender = (Gender)genders.Selected,
            BodySize = bodySize,
            HornSize = hornSize,
        };

        // Fields are written least significant bit first in this fixed order, and a value wider
        // than its slot loses its high bits; for example, a hoof index of 33 in 5 bits is stored
        // as 1.
        AddBits((int)pony.race, 2);
        AddBits(ColorToInt(pony.hairColor0), 24);
        AddBits(ColorToInt(pony.hairColor1), 24);
        AddBits(ColorToInt(pony.bodyColor), 24);
        AddBits(ColorToInt(pony.eyeColor), 24);
        AddBits(ColorToInt(pony.hoofColor), 24);
        AddBits((int)pony.Mane, 8);
        AddBits((int)pony.Tail, 8);
        AddBits((int)pony.Eye, 8);
        AddBits((int)pony.Hoof, 5);
        // Talent marks are stored by ID in 10 bits, so IDs from 0 to 1023 survive a round trip.
        AddBits(pony.CutieMarks[0].ID, 10);
        AddBits(pony.CutieMarks[1].ID, 10);
        AddBits(pony.CutieMarks[2].ID, 10);
        AddBits((int)pony.gender, 2);
        // Each size is stored as the raw 32-bit pattern of its float, so a value such as 1.0
        // travels exactly.
        AddBits(BitConverter.ToInt32(BitConverter.GetBytes(pony.BodySize), 0), 32);
        AddBits(BitConverter.ToInt32(BitConverter.GetBytes(pony.HornSize), 0), 32);
        // Each name character takes 6 bits through ConvertChar; the space between first and last
        // name and any other non-alphanumeric character become 62, which decodes back to a space.
        foreach (char c in characterName)
        {
            AddBits(ConvertChar(c), 6);
        }

        // The bit count is a multiple of 8. For example, 312 bits become 39 bytes.
        byte[] output = new byte[(int)Math.Ceiling((bits.Length / 8f))];

        // BitArray.CopyTo puts bit 0 in the lowest bit of the first byte, the same order the
        // BitArray(byte[]) constructor reads on import.
        bits.CopyTo(output, 0);

        return Convert.ToBase64String(output);
    }

    /// <summary>
    /// Convert ponycode into a useable format and assign it to our data.
    /// </summary>
    void ImportPonycode(string ponycode)
    {
        // Malformed Base64 and codes too short for the 247 fixed bits both throw, and both end in
        // the catch below.
        try
        {

            index = 0;
            bits = new BitArray(Convert.FromBase64String(ponycode));
            PonyData pony = new PonyData();

            // Race has only 2 bits, so only values 0 to 3 can come back.
            pony.race = (CharacterType)GetBits(2);
            pony.hairColor0 = IntToColor(GetBits(24));
            pony.hairColor1 = IntToColor(GetBits(24));
            pony.bodyColor = IntToColor(GetBits(24));
            pony.eyeColor = IntToColor(GetBits(24));
            pony.hoofColor = IntToColor(GetBits(24));
            pony.Mane = (short)GetBits(8);
            pony.Tail = (short)GetBits(8);
            pony.Eye = (short)GetBits(8);
            pony.Hoof = (short)GetBits(5);
            int[] cutieMarkIDs = new int[]{
				GetBits(10),
				GetBits(10),
				GetBits(10),
			};
            // An ID with no matching mark in cutieMarkArray leaves that slot null.
            pony.CutieMarks = new CutieMark[]
            {
                cutieMarkArray.FirstOrDefault(cm => cm.ID == cutieMarkIDs[0]),
                cutieMarkArray.FirstOrDefault(cm => cm.ID == cutieMarkIDs[1]),
                cutieMarkArray.FirstOrDefault(cm => cm.ID == cutieMarkIDs[2]),
            };
            pony.gender = (Gender)GetBits(2);
            pony.BodySize = BitConverter.ToSingle(BitConverter.GetBytes(GetBits(32)), 0);
            pony.HornSize = BitConverter.ToSingle(BitConverter.GetBytes(GetBits(32)), 0);

            StringBuilder sb = new StringBuilder();
            {
                // Every remaining group of 6 bits is read as a name character. The byte padding
                // is set bits: a remainder shorter than 6 bits is ignored, and 6 or 7 of them read
                // as a trailing space, which is trimmed.
                for (int i = index; i <= bits.Length - 6; i += 6)
                {
                    sb.Append(ConvertChar((char)GetBits(6), false));
                }

            }
            // Going through the property splits the decoded space back into the first and last
            // halves.
            characterName = sb.ToString().TrimEnd();

            pony.name = characterName;

            AssignSelectorsToPonyData(pony);
        }
        catch
        {
            MessageBox.CloseTopBox();
            MessageBox.OK("Error", "Invalid PonyCode!\nMake sure you copied the PonyCode correctly and try again.");
            MessageBox.OK(string.Empty, string.Empty); // empty message box for bug fix
        }
    }

    /// <summary>
    /// Add bits from an int and assume the amount of bits to take.
    /// </summary>
    /// <example>
    /// Take an int for value 4, this will represent 
    /// bits: 0100
    /// as 4 ofcourse, but take the assumed bits of 2:
    /// bits: 0100 = 00
    /// </example>
    /// <param name="value">Value to add bits from</param>
    /// <param name="bitCount">How many bits to add from <c>value</c></param>
    void AddBits(int value, int bitCount)
    {
        // Writes bit i of value at the cursor, least significant first, and advances the shared
        // index once per bit.
        for (int i = 0; i < bitCount; i++)
        {
            bits.Set(index, ((value & (1 << i)) > 0));
            index++;
        }
    }

    /// <summary>
    /// Gets all bits of data and returns it back to an int.
    /// </summary>
    /// <returns>The int converted from bits</returns>
    /// <param name="bitCount">Amount of bit data to take from our data bit array</param>
    int GetBits(int bitCount)
    {
        // Rebuilds the value least significant bit first; the bits true, false, true at the cursor
        // read as 1 + 4 = 5.
        int returnInt = 0;

        for (int i = 0; i < bitCount; i++)
        {
            returnInt += ((bits.Get(index + i)) ? 1 : 0) << i;
        }

        index += bitCount;

        return returnInt;
    }

    /// <summary>
    /// Converts a char to Base64 or converts from Base64 int to char.
    /// </summary>
    /// <returns>A converted char</returns>
    /// <param name="c">Char to convert</param>
    /// <param name="direction">If set to <c>true</c> then response into Base64, otherwise convert from int to char</param>
    char ConvertChar(char c, bool direction = true)
    {
        // '>' has code 62, the next value after the 0 to 61 used by letters and digits, so any
        // other character still fits the 6-bit slot.
        const char unknown = '>';

        if (direction) // to Base64 int
        {
            // For example, 'C' encodes as 2 + 26 = 28, and decoding 28 gives 'A' + 2 = 'C'.
            if (c >= 'a' && c <= 'z')
            {
                return (char)(c - 'a');
            }
            if (c >= 'A' && c <= 'Z')
            {
                return (char)(c - 'A' + 26);
            }
            if (c >= '0' && c <= '9')
            {
                return (char)(c - '0' + 52);
            }

            return unknown;
        }

        // Codes 62 and 63 fall through to a space.
        if (c >= 0 && c <= 25)
        {
            return (char)(c + 'a');
        }
        if (c >= 26 && c <= 51)
        {
            return (char)(c + 'A' - 26);
        }
        if (c >= 52 && c <= 61)
        {
            return (char)(c + '0' - 52);
        }

        return ' ';
    }

    Color RandomColor()
    {
        HSBColor hsb = default(HSBColor);

        hsb.a = 1f;
        // Brightness stays between 0.5 and 0.9, while hue and saturation span their full range.
        hsb.b = UnityEngine.Random.Range(0.5f, 0.9f);
        hsb.h = UnityEngine.Random.Range(0, 1f);
        hsb.s = UnityEngine.Random.Range(0, 1f);

        return hsb.ToColor();
    }

    Color RandomPastel()
    {
        // Saturation is fixed at one half and brightness at full, and only the hue is random.
        HSBColor hsb = new HSBColor
        {
            a = 1f,
            b = 1f,
            s = 0.5f,
            h = UnityEngine.Random.Range(0f, 1f),
        };

        return hsb.ToColor();
    }

    /// <summary>
    /// Return a random triad color
    /// </summary>
    /// <seealso cref="http://paletton.com/#uid=1000u0kllllaFw0g0qFqFg0w0aF"/>
    /// <param name="original">Original.</param>
    /// <param name="leg1">Leg1.</param>
    /// <param name="leg2">Leg2.</param>
    void RandomTriad(Color original, out Color leg1, out Color leg2)
    {
        HSBColor orig = HSBColor.FromColor(original);

        float change = UnityEngine.Random.Range(0.25f, 0.486111f);//90-175º

        // Both legs sit the same distance from the original hue, one on each side, wrapped into 0
        // to 1; with hue 0.9 and change 0.3, up becomes 1.2 → 0.2 and down 0.6.
        float up = orig.h + change;
        float down = orig.h - change;

        up = Mathf.Repeat(up, 1);
        down = Mathf.Repeat(down, 1);

        HSBColor upc = new HSBColor(up, orig.s, orig.b, orig.a);
        HSBColor downc = new HSBColor(down, orig.s, orig.b, orig.a);

        leg1 = upc.ToColor();
        leg2 = downc.ToColor();

        Debug.Log(original + ", " + leg1 + ", " + leg2);
        Debug.Log((orig.h * 360f) + ": " + (change * 360f));
    }


    /// <summary>
    /// Takes pony data and assigns it to our final PonyData class used when making a playable character. This also allows us to change the pony later.
    /// </summary>
    void AssignSelectorsToPonyData(PonyData pony)
    {
        // The name goes through the property, so only its first two space-separated words are
        // kept.
        characterName = pony.name;
        characterType = pony.race;
        hairColors[0].color = pony.hairColor0;
        hairColors[1].color = pony.hairColor1;
        bodyColor.color = pony.bodyColor;
        eyeColor.color = pony.eyeColor;
        hoofColor.color = pony.hoofColor;
        // Stored indexes are turned back into file names and matched against the spinner lists; a
        // file name not found leaves that spinner with a null selection.
        manes.Selected = manes.list.FirstOrDefault(m => m.Filename == CharacterPropertiesLookupTables.GetMane(pony.Mane));
        tails.Selected = tails.list.FirstOrDefault(m => m.Filename == CharacterPropertiesLookupTables.GetTail(pony.Tail));
        eyes.Selected = eyes.list.FirstOrDefault(m => m.Filename == CharacterPropertiesLookupTables.GetEyeShape(pony.Eye));
        hooves.Selected = hooves.list.FirstOrDefault(m => m.Filename == CharacterPropertiesLookupTables.GetHoofStyle(pony.Hoof));
        cutieMarks[0].Selected = pony.CutieMarks[0];
        cutieMarks[1].Selected = pony.CutieMarks[1];
        cutieMarks[2].Selected = pony.CutieMarks[2];
        genders.Selected = (Enum)pony.gender;

        bodySize = pony.BodySize;
        hornSize = pony.HornSize;

        reloadCharacterPreview = true;
    }

    /// <summary>
    /// Save the generated pony which is to be used in the game later.
    /// </summary>
    void SaveCharacter()
    {
        // Built the same way as in GeneratePonycode, with index 0 for any missing part.
        PonyData pony = new PonyData()
        {
            name = characterName,
            race = characterType,
            hairColor0 = hairColors[0].color,
            hairColor1 = hairColors[1].color,
            bodyColor = bodyColor.color,
            eyeColor = eyeColor.color,
            hoofColor = hoofColor.color,
            Mane = manes.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetManeIndex(manes.Selected.Filename),
            Tail = tails.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetTailIndex(tails.Selected.Filename),
            Eye = eyes.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetEyeIndex(eyes.Selected.Filename),
            Hoof = hooves.Selected == null ? (short)0 : CharacterPropertiesLookupTables.GetHoofIndex(hooves.Selected.Filename),
            CutieMarks = new CutieMark[]
            {
                cutieMarks[0].Selected,
                cutieMarks[1].Selected,
                cutieMarks[2].Selected,
            },
            gender = (Gender)genders.Selected,
            BodySize = bodySize,
            HornSize = hornSize,
        };

        // Sent in an RPC together with selectedNetCharacter; the busy box opened by the Play
        // button stays up until a reply path calls CloseBusyInfo.
        PNetU.Net.RPC(1, new PNet.INetSerializable[] { new PNet.IntSerializer(selectedNetCharacter), pony });
    }


    /// <summary>
    /// Converts a Unity color to an int so we can seralize it into an integer for bits.
    /// </summary>
    int ColorToInt(Color c)
    {
        const float coef = 1;
        // Packs red, green and blue into the low 24 bits and drops alpha; (1, 0, 0.2) gives 255 +
        // (51 << 16) = 3342591.
        int r = Mathf.RoundToInt(c.r * 255 * coef);
        r += ((byte)Mathf.Round(c.g * 255 * coef)) << 8;
        r += ((byte)Mathf.Round(c.b * 255 * coef)) << 16;
        return r;
    }

    /// <summary>
    /// Converts an integer into a useable Unity color.
    /// </summary>
    Color IntToColor(int i)
    {
        // Magenta only supplies an alpha of 1; red, green and blue are all overwritten, so every
        // imported color is opaque.
        Color c = Color.magenta;
        c.r = (i & 0xFF) / 255f;
        c.g = ((i & 0xFF00) >> 8) / 255f;
        c.b = ((i & 0xFF0000) >> 16) / 255f;
        return c;
    }

    /// <summary>
    /// Formats the name for the character. Removes numbers.
    /// </summary>
    string FormatName(string str)
    {
        if (str.Length == 0)
        {
            return string.Empty;
        }

        // Removes every digit and whitespace character and then lowercases, so "  mary3 ann"
        // becomes "maryann" and is returned as "Maryann".
        str = Regex.Replace(str, @"\d*\s*", string.Empty).ToLower();
        // Input made only of digits or whitespace is empty at this point.
        if (str.Length == 0)
        {
            return string.Empty;
        }
        return char.ToUpper(str[0]) + str.Substring(1);
    }

    #region GUI Helpers
    void DrawLeftBorder()
    {
        Rect borderRect = GUILayoutUtility.GetAspectRect(1.95f);
        GUI.DrawTexture(borderRect, leftTextBorder);
    }

    void DrawRightBorder()
    {
        Rect borderRect = GUILayoutUtility.GetAspectRect(1.95f);
        GUI.DrawTexture(borderRect, rightTextBorder);
    }


    Rect DrawTextBorders()
    {
        // Each border is 80% of the label's height and 1.95 times as wide as it is tall, placed
        // left and right of the label; a 30-pixel label gets borders of 24 by 46.8.
        Rect lastRect = GUILayoutUtility.GetLastRect();
        Rect borderRect = new Rect(lastRect);
        borderRect.height = lastRect.height * 0.8f;
        borderRect.width = borderRect.height * 1.95f;
        GUI.DrawTexture(new Rect(lastRect.x - borderRect.width, lastRect.y, borderRect.width, borderRect.height), leftTextBorder);
        GUI.DrawTexture(new Rect(lastRect.xMax, lastRect.y, borderRect.width * 0.97f, borderRect.height), rightTextBorder);

        // The returned rect spans both borders and the label.
        return new Rect(borderRect.x, borderRect.y, lastRect.width + (borderRect.width) + (borderRect.width * 0.97f), borderRect.height);
    }


    bool LeftArrow()
    {
        // These arrow buttons are passed to every spinner as its step controls; each reserves 30
        // to 40 pixels and draws only its texture.
        Rect arrowRect = GUILayoutUtility.GetRect(30, 40, 30, 40, "button");
        return GUI.Button(arrowRect, leftArrow, GUIStyle.none);
    }

    bool RightArrow()
    {
        Rect arrowRect = GUILayoutUtility.GetRect(30, 40, 30, 40, "button");
        return GUI.Button(arrowRect, rightArrow, GUIStyle.none);
    }

    void HorizontalDivider()
    {
        GUILayout.BeginHorizontal();
        // The empty label only reserves a layout rect, and the divider texture is drawn 10 pixels
        // high at its position.
        GUILayout.Label(string.Empty, GUIStyle.none);
        Rect rect = GUILayoutUtility.GetLastRect();
        GUI.DrawTexture(new Rect(rect.x, rect.y, rect.width, 10), horizontalDivider);
        GUILayout.EndHorizontal();
        GUILayout.Space(4);
    }

    void Title(string title)
    {
        // Spacing of 24 pixels above and 4 below separates the sections, and the flexible spaces
        // center the bordered label.
        GUILayout.Space(24);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(title);
        DrawTextBorders();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(4);
    }

    void DrawRaceIcon(CharacterType race)
    {
        Rect iconRect = GUILayoutUtility.GetRect(30, 30, "button");
        switch (race)
        {
            case CharacterType.Earth: GUI.DrawTexture(iconRect, earthIcon); break;
            case CharacterType.Unicorn: GUI.DrawTexture(iconRect, unicornIcon); break;
            case CharacterType.Pegasus: GUI.DrawTexture(iconRect, pegasusIcon); break;
            case CharacterType.Changeling: GUI.DrawTexture(iconRect, mooseIcon); break;
            // Any race without its own icon, Unknown included, shows the earth icon.
            default: GUI.DrawTexture(iconRect, earthIcon); break;
        }
    }
    #endregion
}
