/*
 * Implements an in-game editor for PBT task trees that a server loads and stores, drawn with
 * Unity's immediate-mode GUI. Show or a tree-reference click sets the filename (null means the
 * current room) and calls Load, which clears all state and asks the server for task type sets.
 * ReceivePBTTypes either picks the only set or opens a chooser, and SelectTypeSet parses the
 * chosen types and requests the tree, which ReceiveFullPBT deserializes into rootTask. DrawGUI
 * must run every GUI pass; GUITask draws the tree recursively, and its buttons store an onSelected
 * callback that the task selection window invokes with the chosen or pasted task. Save serializes
 * the tree to XML, keeps the bytes in currentPBT and sends them, so the server's echo is
 * recognised as unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System;
using System.Text;
using PBTEdit;
using PNet;
using PNetU;
using UnityEngine;
using Color = UnityEngine.Color;
using Object = System.Object;


/// <summary>
/// A simple PBT editor
/// </summary>
public partial class PBTEditor
{
    /// <summary>
    /// Single shared editor, created on first access to Instance.
    /// </summary>
    private static PBTEditor instance;
    private bool isShowing;
    /// <summary>
    /// XML bytes of the tree last received or saved; ReceiveFullPBT compares incoming bytes against
    /// it to skip reloading an identical tree.
    /// </summary>
    private byte[] currentPBT;
    /// <summary>
    /// Name of the edited resource; null means the current room, both in outgoing requests and when
    /// filtering incoming trees.
    /// </summary>
    private string filename;
    private Rect windowRect;
    private Vector2 scrollPosition;
    private PBTEdit.Task rootTask;
    private Rect selectionWindowRect;
    /// <summary>
    /// While true, DrawGUI also draws the task selection window next to the main window.
    /// </summary>
    private bool selection;
    /// <summary>
    /// True when the selection came from InsertTask, which wraps an existing task; it hides the
    /// leaf category and the clipboard paste option.
    /// </summary>
    private bool insertion;
    /// <summary>
    /// Set by AddTask or InsertTask and invoked once by the selection window with the new or pasted
    /// task.
    /// </summary>
    private Action<PBTEdit.Task> onSelected;
    /// <summary>
    /// one scrollpos per taskcategory
    /// </summary>
    private Vector2[] selectionScrollPositions;
    private Vector2 clipboardScrollPosition;
    /// <summary>
    /// Null until a type set has been selected; the selection window shows a hint instead of
    /// categories while it is null.
    /// </summary>
    private PBTEdit.TaskTypes types;
    /// <summary>
    /// Holds a deep copy; it is drawn and editable as a parentless tree in the selection window
    /// preview.
    /// </summary>
    private PBTEdit.Task clipboard;
    /// <summary>
    /// Maps each data type name to the serialized XML of its task types; discarded once one is
    /// selected.
    /// </summary>
    private Dictionary<string, byte[]> typeSets;
    private bool typeSetSelection;
    private Rect typeSetSelectionWindowRect;
    private bool resourceFileSelection;
    private string[] resourceFiles;
    private Rect resourceFileSelectionWindowRect;
    private Vector2 resourceFileSelectionScrollPosition;
    private bool isResizing;

    /// <summary>
    /// Reused for every incoming message; each OnDeserialize overwrites Value, so values must be
    /// consumed before the next read.
    /// </summary>
    private StringSerializer stringSerializer = new StringSerializer();
    private ByteArraySerializer byteArraySerializer = new ByteArraySerializer();
    /// <summary>
    /// Filenames visited before following a PBTReference, popped by Back; may contain null for the
    /// current room.
    /// </summary>
    private Stack<string> filehistory = new Stack<string>();
    /// <summary>
    /// When true, consecutive leaf children are drawn stacked in one column instead of side by
    /// side.
    /// </summary>
    private bool stackChildLeafs = true;
    /// <summary>
    /// Per task instance and parameter index: a DropDownBox, or null for free text editing; cleared
    /// whenever a new tree replaces the task instances.
    /// </summary>
    private Dictionary<Task, Dictionary<int, Object>> guiCache = new Dictionary<Task, Dictionary<int, Object>>();

    private GUIContent insertDescription = new GUIContent("d", "Insert description");
    private GUIContent insertAbove = new GUIContent("+", "Insert above this task");
    private GUIContent remove = new GUIContent("x", "Remove");
    private GUIContent insertBelow = new GUIContent("+", "Insert below this task at this specific place");
    private GUIContent copy = new GUIContent("c", "Copy this subtree");
    private GUIContent hide = new GUIContent("h", "Hide");
    private Rect windowResizeStart = new Rect();
    /// <summary>
    /// Smallest size the main window can be dragged down to.
    /// </summary>
    private Vector2 minWindowSize = new Vector2(75, 50);

    private static GUIContent gcDrag = new GUIContent("_|", "drag to resize");
    private static Rect gcDragRect = new Rect(0, 0, 16, 16);

    public static PBTEditor Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PBTEditor();
            }
            return instance;
        }
    }

    /// <summary>
    /// Runs once for the singleton, so the window rectangles are sized from the screen at first
    /// access and the default values are registered only once.
    /// </summary>
    private PBTEditor()
    {
        // Full width, two thirds height; on a 1920x1080 screen this is 1920x720 at the top left.
        windowRect = new Rect(0, 0, Screen.width, Screen.height/1.5f);
        // On 1920x1080 the 400x300 selection window starts at (760, 340).
        selectionWindowRect = new Rect(Screen.width/2 - 200, Screen.height/2 - 200, 400, 300);
        typeSetSelectionWindowRect = new Rect(Screen.width/2 - 100, Screen.height/2 - 100, 200, 200);
        resourceFileSelectionWindowRect = new Rect(Screen.width/2 - 150, Screen.height/2 - 250, 300, 500);

        PBTEdit.TaskType.DefaultValues.Add("SlimMath.Vector2", "0, 0");
        PBTEdit.TaskType.DefaultValues.Add("SlimMath.Vector3", "0, 0, 0");
        PBTEdit.TaskType.DefaultValues.Add("SlimMath.Quaternion", "0, 0, 0, 0");
        PBTEdit.TaskType.DefaultValues.Add("System.Nullable`1[SlimMath.Vector2]", "0, 0");
        PBTEdit.TaskType.DefaultValues.Add("System.Nullable`1[SlimMath.Vector3]", "0, 0, 0");
        PBTEdit.TaskType.DefaultValues.Add("System.Nullable`1[SlimMath.Quaternion]", "0, 0, 0, 0");
    }

    /// <summary>
    /// Opening a file starts a fresh navigation history and discards the chooser windows so the
    /// main window is drawn after loading.
    /// </summary>
    public void Show(string filename)
    {
        this.filename = filename;
        this.filehistory.Clear();
        this.isShowing = true;
        // hmm could potentially loose unsafed work
        this.typeSetSelection = false;
        this.resourceFileSelection = false;
        Load();
    }

    public void Hide()
    {
        this.isShowing = false;
    }

    /// <summary>
    /// Exactly one of the resource chooser, the type set chooser or the main window is drawn, in
    /// that priority; the task selection window only accompanies the main window.
    /// </summary>
    public void DrawGUI()
    {
        if (!this.isShowing)
        {
            return;
        }
        // Resets to the default skin; GUITaskView temporarily switches to the editor skin and
        // restores null afterwards.
        GUI.skin = null;
        if (resourceFileSelection)
        {
            // open resource file selection instead
            resourceFileSelectionWindowRect = GUILayout.Window(632, resourceFileSelectionWindowRect, this.GUIResourceSelectionWindow, "PBT Resources");
            // Keeps the window's top-left corner on screen so it can't be dragged out of reach.
            resourceFileSelectionWindowRect.x = Mathf.Clamp(resourceFileSelectionWindowRect.x, 0, Screen.width - 10);
            resourceFileSelectionWindowRect.y = Mathf.Clamp(resourceFileSelectionWindowRect.y, 0, Screen.height - 10);
        }
        else if (typeSetSelection)
        {
            // open taskype selection instead
            typeSetSelectionWindowRect = GUILayout.Window(631, typeSetSelectionWindowRect, this.GUITypeSetSelectionWindow, "PBT Type Sets");
            typeSetSelectionWindowRect.x = Mathf.Clamp(typeSetSelectionWindowRect.x, 0, Screen.width - 10);
            typeSetSelectionWindowRect.y = Mathf.Clamp(typeSetSelectionWindowRect.y, 0, Screen.height - 10);
        }
        else
        {
            // normal window
            if (filename != null)
            {
                windowRect = GUILayout.Window(629, windowRect, this.GUIWindow, "PBT Editor: " + this.filename);
            }
            else
            {
                windowRect = GUILayout.Window(629, windowRect, this.GUIWindow, "PBT Editor: Current Room");
            }
            windowRect.x = Mathf.Clamp(windowRect.x, 0, Screen.width - 10);
            windowRect.y = Mathf.Clamp(windowRect.y, 0, Screen.height - 10);
			if(selection)
            {
                selectionWindowRect = GUILayout.Window(630, selectionWindowRect, this.GUISelectionWindow, "PBT Task Selection");
                selectionWindowRect.x = Mathf.Clamp(selectionWindowRect.x, 0, Screen.width - 10);
                selectionWindowRect.y = Mathf.Clamp(selectionWindowRect.y, 0, Screen.height - 10);
            }
        }

    }

    private void GUIWindow(int id)
    {
        // Close button pinned to the top-right corner of the window; it only hides, the loaded
        // tree stays.
        if (GUI.Button(new Rect(windowRect.width - 20, 2, 18, 18), "x"))
        {
            this.isShowing = false;
        }

        GUILayout.BeginHorizontal();

        // The && short-circuit means Back is not drawn at all while the history is empty.
        if (filehistory.Count > 0 && GUILayout.Button("Back"))
        {
            this.filename = this.filehistory.Pop();
            Load();
        }

        if (GUILayout.Button("Load"))
        {
            // The server answers with the file list in ReceiveResourcePBTs, which opens the
            // resource chooser.
            RequestResourcePBTs();
        }

        if (GUILayout.Button("Reload"))
        {
            Load();
        }

        if (this.rootTask != null && GUILayout.Button("Save"))
        {
            Save();
        }

        // Toggling changes only layout and insert-button placement, not the tree.
        stackChildLeafs = GUILayout.Toggle(stackChildLeafs, "child leaf stacking");

        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        if (this.rootTask != null)
        {
            this.scrollPosition = GUITaskView(rootTask, scrollPosition);
        }
        else if (GUILayout.Button(this.insertAbove))
        {
            // With no tree, this button opens the selection window to create the root.
            this.AddTask(null, 0);
        }
        // DragWindow is called last so the buttons and resize handle above receive their clicks
        // before the window drag does.
        windowRect = ResizeWindow(windowRect, ref isResizing, ref windowResizeStart, minWindowSize);
        GUI.DragWindow();
    }

    /// <summary>
    /// The three flexible spaces on each side balance out, centering the tree horizontally inside
    /// the scroll view.
    /// </summary>
    private Vector2 GUITaskView(Task task, Vector2 scrollPosition)
    {
        GUI.skin = GUIManager.Instance.pbtEditorSkin;
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.FlexibleSpace();
        GUILayout.FlexibleSpace();
        GUITask(task, 0, null);
        GUILayout.FlexibleSpace();
        GUILayout.FlexibleSpace();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUI.skin = null;
        return scrollPosition;
    }

    /// <summary>
    /// Draws one task box with its controls and parameters, then its children below, and returns
    /// the top-center of its box so the caller can draw a connecting line to it; index is the
    /// task's position in parent.Subtasks, and parent is null for the root and the clipboard
    /// preview.
    /// </summary>
    private Vector2 GUITask(Task task, int index, Task parent)
    {
        GUILayout.BeginVertical(GUILayout.ExpandHeight(false));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical(GUI.skin.box);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (GUILayout.Button(insertAbove))
        {
            // A parentless task equal to the clipboard is the clipboard preview's top, so the wrap
            // goes into the clipboard instead of the root.
            this.InsertTask(parent, index, task == clipboard);
        }
        // Null means no description; setting it to empty shows an empty text area for it.
        if (task.Description == null && GUILayout.Button(this.insertDescription))
        {
            task.Description = string.Empty;
        }

        if (GUILayout.Button(copy))
        {
            // A deep copy keeps later edits to the tree from changing the clipboard.
            clipboard = task.DeepCopy();
        }

        if (GUILayout.Button(hide))
        {
            task.Hidden = !task.Hidden;
        }

        if (GUILayout.Button(remove))
        {
            this.RemoveTask(task, index, parent);
        }
        GUILayout.EndHorizontal();

        GUILayout.Label("<b>" + task.TaskType.Name + "</b>");

        if (task.Description != null)
        {
            GUILayout.BeginHorizontal();
            task.Description = GUILayout.TextArea(task.Description, GUILayout.ExpandWidth(true));
            if (GUILayout.Button("x", GUILayout.ExpandWidth(false)))
            {
                task.Description = null;
            }
            GUILayout.EndHorizontal();
        }

        if (!task.Hidden)
        {
            // ParameterValues is indexed in step with TaskType.Parameters.
            for (int i = 0; i < task.TaskType.Parameters.Count; i++)
            {
                var param = task.TaskType.Parameters[i];
                GUILayout.Label(param.ShortType + " " + param.Name + ":");
                GUILayout.BeginHorizontal();
                if (param.IsEnum)
                {
                    this.EnumParameter(task, i);
                }
                else
                {
                    task.ParameterValues[i] = GUILayout.TextArea(task.ParameterValues[i]);
                }

                GUILayout.EndHorizontal();
            }

            // The first parameter holds the referenced file name; the current name is pushed so
            // Back can return to it.
            if (task.TaskType.Name == "PBTReference" && GUILayout.Button("Load"))
            {
                this.filehistory.Push(this.filename);
                this.filename = task.ParameterValues[0];
                Load();
            }
            if (task.TaskType.Category.Name == "ParentTasks")
            {
                GUILayout.BeginHorizontal();

                bool wasLeaf = false;
                // Runs Count+1 times to place an insert button before each child and one after the
                // last. With stacking, the button between two consecutive leaves is skipped
                // because the stack draws its own; for children [Leaf, Leaf, Parent], buttons
                // appear for indices 0, 2 and 3, and index 1 is drawn inside the stack.
                for (int i = 0; i < task.Subtasks.Count + 1; ++i)
                {
                    bool isLeaf = i != task.Subtasks.Count && task.Subtasks[i].TaskType.Category.Name == "LeafTasks";
                    if (!stackChildLeafs || !wasLeaf || !isLeaf)
                    {
                        GUILayout.FlexibleSpace();
                        if (GUILayout.Button(insertBelow))
                        {
                            this.AddTask(task, i);
                        }
                        GUILayout.FlexibleSpace();
                    }

                    wasLeaf = isLeaf;
                }

                GUILayout.EndHorizontal();
            }
            else if (task.TaskType.Category.Name == "Decorators" && task.Subtasks.Count == 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();

                if (GUILayout.Button(insertBelow))
                {
                    this.AddTask(task, 0);
                }

                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            }
        }

        GUILayout.EndVertical();
        // Captured right after the box closes, this rectangle anchors the lines to the children
        // and the returned point.
        var rect = GUILayoutUtility.GetLastRect();
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // visualize children
        if (!task.Hidden && task.Subtasks.Count > 0)
        {
            GUILayout.Space(10);

            // Groups children into columns: each non-leaf gets its own, and with stacking
            // consecutive leaves share one, so [Leaf, Leaf, Parent, Leaf] becomes [[Leaf, Leaf],
            // [Parent], [Leaf]].
            List<List<Task>> avaliableWidgets = new List<List<Task>>();

            bool wasLeaf = false;
            for (int i = 0; i < task.Subtasks.Count; ++i)
            {
                if (!stackChildLeafs)
                {
                    avaliableWidgets.Add(new List<Task>());
                }
                else if (task.Subtasks[i].TaskType.Category.Name == "LeafTasks")
                {
                    if (!wasLeaf)
                    {
                        avaliableWidgets.Add(new List<Task>());
                    }
                    wasLeaf = true;
                }
                else
                {
                    wasLeaf = false;
                    avaliableWidgets.Add(new List<Task>());
                }

                avaliableWidgets.Last().Add(task.Subtasks[i]);
            }

            var nodestart = new Vector2(rect.xMin, rect.yMax);
            // Spreads the line start points evenly along the box's bottom edge; a 300 wide box
            // with 2 groups gives 100, so lines start at xMin+100 and xMin+200.
            float gapSizeHalf = (rect.xMax - rect.xMin) / ((float)avaliableWidgets.Count + 1);

            GUILayout.BeginHorizontal();
            // Groups keep child order, so this running counter equals each child's index in
            // task.Subtasks.
            int nindex = 0;
            for (int i = 0; i < avaliableWidgets.Count; ++i)
            {
                GUILayout.FlexibleSpace();

                nodestart.x += gapSizeHalf;
                if(avaliableWidgets[i].Count > 1)
                {
                    // Stacked leaves share one vertical frame, drawn with the text field style.
                    GUILayout.BeginVertical(GUI.skin.textField);
                }

                for (int j = 0; j < avaliableWidgets[i].Count; ++j)
                {
                    if (j != 0)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();

                        // Inserts before the j-th stacked leaf, at its index in Subtasks.
                        if (GUILayout.Button(insertBelow, GUILayout.Width(20)))
                        {
                            this.AddTask(task, nindex);
                        }

                        GUILayout.FlexibleSpace();
                        GUILayout.EndHorizontal();
                    }

                    var nextstart = GUITask(avaliableWidgets[i][j], nindex, task);

                    if (j == 0)
                    {
                        // Only the first task of a group gets a line from the parent.
                        GuiHelper.DrawLine(nodestart, nextstart, Color.white, 2);
                    }

                    nindex += 1;
                }

                if (avaliableWidgets[i].Count > 1)
                {
                    GUILayout.EndVertical();
                }

                GUILayout.FlexibleSpace();
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();

        // visualize this widget
        return new Vector2((rect.xMax + rect.xMin) / 2, rect.y);
    }
    


    /// <summary>
    /// Shows an enum parameter either as a dropdown or as free text, remembering the mode in
    /// guiCache. On first draw, a value that is empty or a known name gets a dropdown; any other
    /// value gets text mode so it is not replaced. IndexOf returns -1 for an empty value, which
    /// Math.Max turns into index 0, the first name.
    /// </summary>
    private void EnumParameter(Task task, int paramIndex)
    {
        TaskTypeParameter param = task.TaskType.Parameters[paramIndex];
        string value = task.ParameterValues[paramIndex];

        if (!this.guiCache.ContainsKey(task))
        {
            this.guiCache.Add(task, new Dictionary<int, Object>());
        }
        if (!this.guiCache[task].ContainsKey(paramIndex))
        {
            if (value.Length == 0 || param.EnumType.ValueNames.Contains(value))
            {
                this.guiCache[task][paramIndex] = new
                        DropDownBox<string>(param.EnumType.ValueNames,
                                            Math.Max(0, Array.IndexOf(param.EnumType.ValueNames, value)));
            }
            else
            {
                this.guiCache[task][paramIndex] = null;
            }
        }
        Object cachedDropDown = this.guiCache[task][paramIndex];

        if (cachedDropDown == null)
        {
            // Text mode edits the raw value, which may be a name outside the enum.
            task.ParameterValues[paramIndex] = GUILayout.TextArea(value);
            // Switching to the dropdown selects the matching name, or the first name when the
            // value is unknown.
            if (GUILayout.Button("D", GUILayout.ExpandWidth(false)))
            {
                this.guiCache[task][paramIndex] = new
                        DropDownBox<string>(param.EnumType.ValueNames,
                                            Math.Max(0, Array.IndexOf(param.EnumType.ValueNames, value)));
            }
        }
        else
        {
            DropDownBox<string> selector = (DropDownBox<string>) cachedDropDown;
            selector.OnGUI(GUI.skin.button, GUI.skin.customStyles[1], GUI.skin.customStyles[0]);
            // The dropdown's selection is written back on every draw, so the value always holds
            // one of the enum names.
            task.ParameterValues[paramIndex] = selector.Selected;
            if (GUILayout.Button("E", GUILayout.ExpandWidth(false)))
            {
                this.guiCache[task][paramIndex] = null;
            }
        }
    }

    /// <summary>
    /// Removes a task from the slot it occupies: the parent's child list, the clipboard or the
    /// root. A task with one child is replaced by that child. A task with several children under a
    /// ParentTasks parent has them spliced into its place, so [A, X, B] with X holding [c1, c2]
    /// becomes [A, c1, c2, B]. In every other case the whole subtree is dropped.
    /// </summary>
    private void RemoveTask(Task task, int index, Task parent)
    {
        if (task.Subtasks.Count == 1)
        {
            if (parent != null)
            {
                parent.Subtasks[index] = task.Subtasks[0];
            }
            else if (task == clipboard)
            {
                clipboard = task.Subtasks[0];
            }
            else
            {
                rootTask = task.Subtasks[0];
            }
        }
        else if (task.Subtasks.Count > 1 && parent != null && parent.TaskType.Category.Name == "ParentTasks")
        {
            parent.Subtasks.RemoveAt(index);
            parent.Subtasks.InsertRange(index, task.Subtasks);
        }
        else if (parent != null)
        {
            parent.Subtasks.RemoveAt(index);
        }
        else if (task == clipboard)
        {
            clipboard = null;
        }
        else
        {
            rootTask = null;
        }
    }

    /// <summary>
    /// Changes nothing yet; it only stores where the chosen task goes and opens the selection
    /// window. A null parent means the choice becomes the root; index is captured by the closure.
    /// </summary>
    private void AddTask(Task parent, int index)
    {
        insertion = false;
        if (parent == null)
        {
            onSelected = (task) => { rootTask = task; };
        }
        else
        {
            onSelected = (task) => { parent.Subtasks.Insert(index, task); };
        }
        selection = true;
    }

    /// <summary>
    /// Like AddTask, the change happens only when the selection window calls onSelected.
    /// </summary>
    private void InsertTask(Task parent, int index, bool aboveClipboard)
    {
        // Insert mode wraps the existing task: the new task takes its slot and adopts the old task
        // as its first child. Leaf tasks are hidden from the selection list in this mode because
        // they take no children. The clipboard preview's top task is wrapped in the clipboard.
        insertion = true;
        onSelected = (task) =>
            {
                if (parent != null)
                {
                    // The existing child at index becomes the new task's last child.
                    Task t = parent.Subtasks[index];
                    parent.Subtasks[index] = task;
                    parent.Subtasks[index].Subtasks.Add(t);
                }
                else if (aboveClipboard)
                {
                    if (clipboard != null) task.Subtasks.Add(clipboard);
                    clipboard = task;
                }
                else
                {
                    // Wrapping an empty root just creates it.
                    Task t = rootTask;
                    rootTask = task;
                    if (t != null)
                    {
                        rootTask.Subtasks.Add(t);
                    }
                }
            };
        selection = true;
    }

    /// <summary>
    /// Lists one scrolling column per category; clicking a name creates that task type and passes
    /// it to onSelected, and the clipboard can be pasted instead.
    /// </summary>
    private void GUISelectionWindow(int id)
    {
        if (GUI.Button(new Rect(selectionWindowRect.width - 20, 2, 18, 18), "x"))
        {
            this.selection = false;
        }

        if (types == null)
        {
            GUILayout.Label("No task types loaded. Please load a PBT first.");
        }
        else
        {
            GUILayout.Label("Create new task:");
            GUILayout.BeginHorizontal();
            for (int i = 0; i < types.TaskTypeCategories.Count; ++i)
            {
                if (insertion && types.TaskTypeCategories[i].Name == "LeafTasks")
                {
                    continue;
                }
                GUILayout.BeginVertical();
                GUILayout.Label("<b>" + types.TaskTypeCategories[i].Name + ":</b>");
                // Scroll positions are indexed by category; SelectTypeSet sizes the array to the
                // category count.
                selectionScrollPositions[i] = GUILayout.BeginScrollView(selectionScrollPositions[i]);
                GUILayout.BeginHorizontal(GUIManager.Instance.pbtEditorSkin.customStyles[1]);
                // A -1 selection starts with nothing selected, so a value other than -1 only comes
                // from a click in this pass.
                int selected =
                    GUILayout.SelectionGrid(
                                            -1,
                                            types.TaskTypeCategories[i].TaskTypes.Select(
                                                                                         t =>
                                                                                         t.Name).ToArray(),
                                            1,
                                            GUIManager.Instance.
                                                pbtEditorSkin.customStyles[0]);
                if (selected != -1)
                {
                    this.onSelected(types.TaskTypeCategories[i].TaskTypes[selected].Create());
                    this.selection = false;
                }
                GUILayout.EndHorizontal();
                GUILayout.EndScrollView();
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();

            // Pasting is offered only when adding, not wrapping; a deep copy is passed so the
            // clipboard can be pasted again.
            if (!insertion && clipboard != null)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Clipboard contents:");
                if (GUILayout.Button("paste them instead"))
                {
                    this.onSelected(clipboard.DeepCopy());
                    this.selection = false;
                }
                GUILayout.EndHorizontal();
                // The preview is fully editable, and its edits change the clipboard itself.
                clipboardScrollPosition = GUITaskView(clipboard, clipboardScrollPosition);
            }
        }

        GUI.DragWindow();
    }

    private void GUITypeSetSelectionWindow(int id)
    {
        GUILayout.Label("Please select the context data");
        GUILayout.Label("type you want to work with:");
        // Each key is one data type whose task types the server sent.
        foreach (var key in typeSets.Keys)
        {
            if (GUILayout.Button(key))
            {
                this.typeSetSelection = false;
                this.SelectTypeSet(key);
            }
        }
        GUI.DragWindow();
    }
    /// <summary>
    /// Offers the current room and every file name the server listed; either choice goes through
    /// Show, which resets history and reloads.
    /// </summary>
    private void GUIResourceSelectionWindow(int id)
    {
        resourceFileSelectionScrollPosition = GUILayout.BeginScrollView(resourceFileSelectionScrollPosition);

        // Current Room
        GUILayout.BeginHorizontal(GUIManager.Instance.pbtEditorSkin.customStyles[1]);
        if (GUILayout.Button("Current Room", GUIManager.Instance.pbtEditorSkin.customStyles[0]))
        {
            Show(null);
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(5);

        GUILayout.BeginHorizontal(GUIManager.Instance.pbtEditorSkin.customStyles[3]);
        int selected = GUILayout.SelectionGrid(-1, resourceFiles, 1, GUIManager.Instance.pbtEditorSkin.customStyles[2]);
        if (selected != -1)
        {
            Show(resourceFiles[selected]);
        }
        GUILayout.EndHorizontal();

        GUILayout.EndScrollView();
        GUI.DragWindow();
    }

    /// <summary>
    /// Asks for the list of PBT resource files; the reply arrives in ReceiveResourcePBTs.
    /// </summary>
    private void RequestResourcePBTs()
    {
        PNetU.Net.RPC(
            (byte)Rpcs.DebugRpcCS,
            new PNet.ByteSerializer((byte)DebugRpcStatesCS.REQUESTRESOURCEFILES)
        );
    }

    #region tcp data exchange

    /// <summary>
    /// Clears the tree, types, clipboard and caches, then requests the type sets for the file or,
    /// without a file name, for the current room. The reply arrives in ReceivePBTTypes, which leads
    /// on to SelectTypeSet and ReceiveFullPBT.
    /// </summary>
    private void Load()
    {
        // reset state 
        this.types = null;
        this.rootTask = null;
        this.clipboard = null;
        this.currentPBT = null;
        this.guiCache.Clear();

        if (filename != null)
        {
            PNetU.Net.RPC(
                (byte)Rpcs.DebugRpcCS,
                new PNet.ByteSerializer((byte)DebugRpcStatesCS.REQUESTPBTTYPES),
                new PNet.StringSerializer(this.filename)
            );
        }
        else
        {
            PNetU.Net.RPC(
                (byte)Rpcs.DebugRpcCS,
                new PNet.ByteSerializer((byte)DebugRpcStatesCS.REQUESTPBTTYPES)
            );
        }
    }

    private void Save()
    {
        // serialize the current PBT and store it in current PBT
        // also send the task to the server. the server will reply
        // with a FULLPBT state. It serves as a aknowledgement for us.
        var stream = new MemoryStream();
        // Indented with two spaces per level in UTF-8.
        var writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;

        PBTEdit.PBT.Serialize(writer, rootTask);
        // Closing flushes the writer; MemoryStream.ToArray still works on the closed stream.
        writer.Close();

        // Stored before sending so the server's echo matches in ReceiveFullPBT and does not reload
        // the tree.
        this.currentPBT = stream.ToArray();

        if (filename != null)
        {
            PNetU.Net.RPC(
                (byte)Rpcs.DebugRpcCS,
                new PNet.ByteSerializer((byte)DebugRpcStatesCS.SAVEPBT),
                new PNet.ByteArraySerializer {Value = this.currentPBT},
                new PNet.StringSerializer(filename)
            );
        }
        else
        {
            PNetU.Net.RPC(
                (byte)Rpcs.DebugRpcCS,
                new PNet.ByteSerializer((byte)DebugRpcStatesCS.SAVEPBT),
                new PNet.ByteArraySerializer {Value = this.currentPBT}
            );
        }
    }

    /// <summary>
    /// Parses the chosen set into task types, sorts each category, discards the other sets and
    /// requests the tree itself.
    /// </summary>
    private void SelectTypeSet(string dataType)
    {
        // load the editor world
        var stream = new MemoryStream(typeSets[dataType]);
        var reader = new XmlTextReader(stream);
        // No external entities or DTDs are fetched while parsing.
        reader.XmlResolver = null;
        types = PBT.GetTaskTypes(reader);
        reader.Close();

        // alphabetically order taskitems
        foreach(var cat in types.TaskTypeCategories)
        {
            // Sorting by name gives the selection window its alphabetical lists.
            cat.TaskTypes.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        typeSets = null;
        // request the PBT
        selectionScrollPositions = new Vector2[types.TaskTypeCategories.Count];

        if(filename != null)
        {
            PNetU.Net.RPC(
                (byte) Rpcs.DebugRpcCS,
                new ByteSerializer((byte) DebugRpcStatesCS.REQUESTPBT),
                new PNet.StringSerializer(filename)
            );
        }
        else
        {
            PNetU.Net.RPC(
                (byte) Rpcs.DebugRpcCS,
                new ByteSerializer((byte) DebugRpcStatesCS.REQUESTPBT)
            );
        }
    }

    /// <summary>
    /// Gets the full PBT from the server. It loads and 
    /// shows it in the PBTEditor.
    /// </summary>
    public void ReceiveFullPBT(Lidgren.Network.NetIncomingMessage msg)
    {
        // The message carries the tree bytes, optionally followed by a file name. With a name, the
        // tree is accepted only if it matches the open file; without one, only while the current
        // room is open.
        byteArraySerializer.OnDeserialize(msg);
        if (msg.LengthBytes - msg.PositionInBytes > 0)
        {
            // ready the string as well to check if we actually need the new pbt
            stringSerializer.OnDeserialize(msg);
            // reject this new PBT
            if (filename == null || filename != stringSerializer.Value)
            {
                return;
            }
        }
        else if (filename != null)
        {
            // reject this new PBT
            return;
        }

        // Bytes equal to currentPBT, such as the echo after Save, leave the tree, its hidden flags
        // and GUI cache untouched.
        if(currentPBT != null && byteArraySerializer.Value.SequenceEqual(currentPBT))
        {
            return; // don't reload it, its unnecassary
        }

        // changed. Let's reload
        currentPBT = byteArraySerializer.Value;

        // clear the cache for the new pbt
        this.guiCache.Clear();

        // print full pbt to debug for now
        Debug.Log(filename + ":\n" + Encoding.UTF8.GetString(byteArraySerializer.Value));

        // load the editor world
        var stream = new MemoryStream(byteArraySerializer.Value);
        // Entities and DTDs are not resolved here either.
        var reader = new XmlTextReader(stream);
        reader.XmlResolver = null;
        // Deserialization relies on the task types chosen in SelectTypeSet.
        this.rootTask = PBT.Deserialize(reader, types);
        reader.Close();
    }

    /// <summary>
    /// Reads pairs of data type name and type XML until the message is consumed; a repeated name
    /// overwrites the earlier entry.
    /// </summary>
    public void ReceivePBTTypes(Lidgren.Network.NetIncomingMessage msg)
    {
        typeSets = new Dictionary<string, byte[]>();
        while (msg.LengthBytes - msg.PositionInBytes > 0)
        {
            // get the data type and the serialized pbt
            stringSerializer.OnDeserialize(msg);
            byteArraySerializer.OnDeserialize(msg);
            typeSets[stringSerializer.Value] = byteArraySerializer.Value;

            // print full pbt types to debug for now
            Debug.Log(stringSerializer.Value + ":\n" + Encoding.UTF8.GetString(byteArraySerializer.Value));
        }

        // With exactly one set, the last name read is that set's name, so it is selected directly;
        // otherwise the chooser window opens.
        if (typeSets.Count == 1)
        {
            SelectTypeSet(stringSerializer.Value);
        }
        else
        {
            this.typeSetSelection = true;
        }
    }

    /// <summary>
    /// Collects every file name in the message, sorts them and opens the resource chooser, which
    /// DrawGUI draws in place of the other windows.
    /// </summary>
    public void ReceiveResourcePBTs(Lidgren.Network.NetIncomingMessage msg)
    {
        List<string> files = new List<string>();
        while (msg.LengthBytes - msg.PositionInBytes > 0)
        {
            // get the filenames
            stringSerializer.OnDeserialize(msg);
            files.Add(stringSerializer.Value);
        }
        files.Sort();
        this.resourceFiles = files.ToArray();
        this.resourceFileSelection = true;
    }

    #endregion
}
