/*
 * A full-screen editor menu for picking or creating levels, drawn with Unity's immediate-mode GUI.
 * ReadLevelFiles scans the LevelData folder and turns XML file names into LevelInfo entries, split
 * across two pages. OnGUI draws those entries as buttons. A click pushes the chosen level into
 * LevelManager and ManagerSettings and loads the in-game scene. The new-level form calls
 * WriteLevelFile to write a starter agents file and a starter obstacles file, then rescans the
 * folder. Init must run before OnGUI because it allocates the page lists, and NotifyStart is what
 * makes the list appear.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Text;
using System;

public class LevelEditorMapManager {

    #region Attribute members

    /// <summary>
    /// Chooses what OnGUI draws: eDone shows only the top bar, eSelectionMode adds the level grid,
    /// and eNewLevelMode adds the creation form.
    /// </summary>
    private SelectionMode mMode;
    private List<string> mLevelFiles;
    /// <summary>
    /// Page 0 holds files starting with "Level"; page 1 holds Orb, XP, Core, Endless and PBoss
    /// entries. ReadLevelFiles only appends to these lists and relies on Contains to avoid
    /// duplicates when it rescans.
    /// </summary>
    private List<LevelInfo>[] mLevelList;
    /// <summary>
    /// Index into mLevelList of the page being shown, either 0 or 1.
    /// </summary>
    private int mListPageNum;
    private LevelInfo mSelected;

    /// <summary>
    /// Raw text-field buffers, kept as strings so partial input survives between frames; they are
    /// parsed only in WriteLevelFile.
    /// </summary>
    private string mNewLevelNumber;
    private string mNewLevelElement;
    private string mLevelWidth;
    private string mLevelHeight;
    /// <summary>
    /// An empty string means there is no error; anything else is shown at the top centre until
    /// NotifyStart clears it.
    /// </summary>
    private string mError;

    #endregion

    #region Public methods

    # region - Constructor

    public LevelEditorMapManager() : base() { }

    #endregion

    /// <summary>
    /// Starts in eDone, so only Cancel, Next Page and New Level are drawn until NotifyStart
    /// switches to the list.
    /// </summary>
    public void Init() {
        mMode = SelectionMode.eDone;

        mLevelList = new List<LevelInfo>[2];
        for (int i = 0; i < 2; i++)
        {
            mLevelList [i] = new List<LevelInfo>();
        }
        mListPageNum = 0;

        mNewLevelNumber = string.Empty;
        mNewLevelElement = string.Empty;
        // Preset values for the width and height fields of the new-level form.
        mLevelWidth = "320";
        mLevelHeight = "1535";
        mError = string.Empty;

        ReadLevelFiles();
    }

    public void NotifyStart() {
        mError = string.Empty;
        mMode = SelectionMode.eSelectionMode;
    }

    public void OnGUI() {
        // Do a transparent background
        GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);

        // Cancel Button
        if (GUI.Button(new Rect(0, 0, 100, 20), "Cancel")) {
            // Cancel first backs out of the form to the list; from any other mode it returns
            // control to the level editor.
            if (mMode == SelectionMode.eNewLevelMode) {
                mMode = SelectionMode.eSelectionMode;
            }
            else {
                LevelEditManager.Instance.SetEditorUIMode(UIMode.eLevelEditorMode);
            }
        }

        // Button to switch between level-list pages
        if (GUI.Button(new Rect(105, 0, 100, 20), "Next Page")) {
            // Wraps between the two pages: from page 1, (1 + 1) % 2 gives 0.
            mListPageNum = (mListPageNum + 1) % 2;
        }

        if (! mError.Equals (string.Empty)) {
            GUI.Label (new Rect (Screen.width/2-150, 40, 300, 20), "Error : " + mError);
        }

        // Selections made on an earlier frame return here; a click made this frame sets eDone
        // further down and is still handled by the block below.
        if (mMode == SelectionMode.eDone) {
            return;
        }

        if (mMode == SelectionMode.eSelectionMode) {
            // Draw the level array
            int offsetX = 5, offsetY = Screen.height / 9;
            int xcount = 0, ycount = 0;

            // Buttons stack downward in 25-pixel rows and wrap to a new column 80 pixels to the
            // right. With a screen height of 900, offsetY is 100 and ycount 32 gives 900 > 875, so
            // each column holds 32 buttons.
            foreach (LevelInfo info in mLevelList [mListPageNum])
            {
                string text = string.Empty;
                if (mListPageNum == 0) {
                    // The label is the first three letters of the element name plus the level
                    // number, so every World_Elems entry needs at least three characters.
                    text = ManagerSettings.World_Elems [(int)info.mElement].Substring (0, 3) + " " + info.mLevelNumber;
                }
                else {
                    // On page 1 the label depends on the mode; any mode other than these three
                    // leaves the button text empty.
                    if(info.mMode == StartModeType.POWERBOSS) {
                        text = "PBoss";
                    }
                    else if(info.mMode == StartModeType.BOSSRUSH) {
                        text = "En " + ManagerSettings.World_Elems [(int)info.mElement].Substring (0, 3) + " " + info.mLevelNumber;
                    }
                    else if (info.mMode == StartModeType.DAILY_DUNGEON) {
                        // Daily dungeon labels start with the first two characters of the enum
                        // name.
                        text = info.mDDMode.ToString ().Substring(0,2) + " " + ManagerSettings.World_Elems [(int)info.mElement].Substring (0, 3) + " " + info.mLevelNumber;
                    }
                }

                if (GUI.Button (new Rect (offsetX + xcount * 80, offsetY + ycount * 25, 75, 20), text)) {
                    mSelected = info;
                    mMode = SelectionMode.eDone;
                }
                ycount += 1;
                if (offsetY + ycount * 25 > Screen.height - 25) {
                    ycount = 0;
                    xcount += 1;
                }
            }
        }

        // Process the selection
        if (mMode == SelectionMode.eDone) {
            // Copies the chosen entry's number, element, start mode and dungeon mode into the game
            // state, then opens the in-game scene in agents mode.
            LevelManager.Instance.CurrentLevel = mSelected.mLevelNumber;
            ManagerSettings.World_CurrentElement = mSelected.mElement;
            LevelManager.Instance.StartMode = mSelected.mMode;
            LevelManager.Instance.DailyDungeonMode = mSelected.mDDMode;
            LevelManager.Instance.Mode = EditMode.AGENTS_MODE;
            SceneManager.Instance.GoToScene("SceneInGame", true, false); 
        }

        // need to add New Level
        if (mMode == SelectionMode.eNewLevelMode) {

            // Level number
            GUI.Label(new Rect(20, 100, 300, 20), "New Level : type the level number");
            // The maximum length of 2 limits level numbers to two digits.
            mNewLevelNumber = GUI.TextField (new Rect(10,125, 100, 20), mNewLevelNumber, 2);

            // Level element 
            GUI.Label(new Rect(20, 150, 300, 20), "element : \"Dark\", \"Wind\", ...");
            mNewLevelElement = GUI.TextField (new Rect(10,175,200, 20), mNewLevelElement, 25);

            // Level WIdth
            GUI.Label(new Rect(20, 200, 300, 20), "Level width : ");
            mLevelWidth = GUI.TextField(new Rect(10, 225, 100, 20), mLevelWidth, 25);

            // Level Height
            GUI.Label(new Rect(20, 250, 300, 20), "Level height : ");
            mLevelHeight = GUI.TextField(new Rect(10, 275, 100, 20), mLevelHeight, 25);

            // The form closes and the number and element fields clear even if WriteLevelFile set
            // mError; width and height keep their values. The rescan shows the new level because
            // its file name parses back to a page-0 entry.
            if (GUI.Button(new Rect(20, 400, 50, 20), "Done")) {
                mMode = SelectionMode.eSelectionMode;

                WriteLevelFile ();

                ReadLevelFiles ();
                mNewLevelNumber = string.Empty;
                mNewLevelElement = string.Empty;
            }
        }
        else {
            if (GUI.Button(new Rect(0, 25, 120, 20), "New Level")) {
                mMode = SelectionMode.eNewLevelMode;
            }
        }
    }

    public void Update() {
        if (mMode == SelectionMode.eDone) {
            return;
        }
    }

    #endregion

    #region Private methods

    // Reads the level files in the LevelData directoy of AssetBundleAssets directoy. as not many XML files
    // normally... those XML level definition files... this wont be very much laggy...
    private void ReadLevelFiles () {
        // GetFiles returns full paths, so only the part after the last '/' is kept as the file
        // name.
        string[] fileEntries = Directory.GetFiles(Application.dataPath + "/AssetBundleAssets/LevelData/");
        mLevelFiles = new List<string>();
        foreach (string fileName in fileEntries)
        {
            if (fileName.EndsWith (".xml")) {
                int index = fileName.LastIndexOf ('/');

                mLevelFiles.Add (fileName.Substring (index + 1));
            }
        }

        // The prefix chooses the page and mode, the text between the prefix and the first '_' is
        // the number, and the text between the last '_' and the last '.' is the element. For
        // example, "Level12_Agents_Wind.xml" gives prefix length 5, first '_' at index 7, number
        // "12" and element "Wind".
        foreach (string fileName in mLevelFiles) {
            // Parse the filename.
            int levelStartIndex;

            int index = -1;
            int pageNum = -1;

            StartModeType mode = StartModeType.DRAW;
            DailyDungeonMode ddMode = DailyDungeonMode.NONE;

            // The prefixes are tested in this order and the first match wins; a name matching none
            // of them is skipped.
            if (fileName.Substring (0, 5).Equals ("Level")) {
                levelStartIndex = 5;
                pageNum = 0;
            }
            else if (fileName.Substring (0, 3).Equals ("Orb")) {
                levelStartIndex = 3;
                pageNum = 1;
                mode = StartModeType.DAILY_DUNGEON;
                ddMode = DailyDungeonMode.ORB;
            }
            else if (fileName.Substring (0, 2).Equals ("XP")) {
                levelStartIndex = 2;
                pageNum = 1;
                mode = StartModeType.DAILY_DUNGEON;
                ddMode = DailyDungeonMode.XP;
            }
            else if (fileName.Substring (0, 4).Equals ("Core")) {
                levelStartIndex = 4;
                pageNum = 1;
                mode = StartModeType.DAILY_DUNGEON;
                ddMode = DailyDungeonMode.CORE;
            }
            else if (fileName.Substring (0, 7).Equals ("Endless")) {
                levelStartIndex = 7;
                pageNum = 1;
                mode = StartModeType.BOSSRUSH;
            }
            else if (fileName.Substring (0, 5).Equals ("PBoss")) {
                // Any PBoss file adds the same fixed entry, level 1 with Wind, and adds it only
                // once.
                LevelInfo powerBossInfo = new LevelInfo (1, WorldElements.Wind, StartModeType.POWERBOSS, DailyDungeonMode.NONE);
                if (!mLevelList [1].Contains (powerBossInfo)) {
                    mLevelList [1].Add (powerBossInfo);
                }
                continue;
            }
            else {
                continue;
            }

            // Read off the level number 
            int tempIndex = fileName.IndexOf ('_');
            if (tempIndex == -1) {
                continue;
            }

            int levelNumber = System.Convert.ToInt32 (fileName.Substring (levelStartIndex, tempIndex - levelStartIndex));

            // Read off the level element
            if (tempIndex == fileName.LastIndexOf ('_')) {
                continue;
            }
            tempIndex = fileName.LastIndexOf ('_');
            index = fileName.LastIndexOf ('.');
            index = Array.FindIndex (ManagerSettings.World_Elems, e => e.Equals (fileName.Substring (tempIndex + 1, index - tempIndex - 1)));
            // An element index outside 0 to 9 excludes the file.
            if (index < 0 || index >= 10) {
               continue; // do not take up this file.
            }

            LevelInfo info = new LevelInfo (levelNumber, (WorldElements)index, mode, ddMode);

            // The default struct equality compares every field, so the Agents and Obstacles files
            // of one level produce a single button.
            if (mLevelList [pageNum].Contains (info)) {
                continue;
            }
            mLevelList [pageNum].Add (info);
        }
    }

    private void WriteLevelFile() {
        // The element must match a World_Elems entry exactly, including case.
        int index = Array.FindIndex(ManagerSettings.World_Elems, e => e.Equals(mNewLevelElement));
        if (index < 0) {
            mError = "Level element not found in ManagerSettings";
            return;
        }

        int levelNumber;
        if (!int.TryParse (mNewLevelNumber, out levelNumber)) {
            mError = "Level number invalid";
            return;
        }

        int width, height;
        if (!int.TryParse (mLevelWidth, out width) || !int.TryParse(mLevelHeight, out height)) {
            mError = "Level width/height invalid";
            return;
        }

        LevelInfo info = new LevelInfo (levelNumber, (WorldElements)index, StartModeType.DRAW, DailyDungeonMode.NONE);

        // Only regular page-0 levels are checked for duplicates.
        if (mLevelList [0].Contains (info)) {
            mError = "Level already exists!";
            return;
        }

        // Create empty agents & obstacle file. Then reload levels and you can See the new level icon in the menu
        string levelName = "Level" + System.Convert.ToString(levelNumber) + "_Agents_" + ManagerSettings.World_Elems[index] + ".xml";

        string[] filenames = new string[] { Application.dataPath + "/AssetBundleAssets/LevelData/" + levelName };
        XmlWriterSettings settings = new XmlWriterSettings {
            Indent = true,
            IndentChars = "\t",
            // it explicitly specifies it not to have the byte order mark
            Encoding = new UTF8Encoding(false)
        };
        using (XmlWriter writer = XmlWriter.Create(filenames[0], settings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("agent"); 

            // Currently only a default flock generated

            writer.WriteRaw(
                "\r\n\t<flock flocktype=\"player\">\r\n\t\t<agenttype>AGENT_PLAYER_WIND</agenttype>\r\n\t\t<strength>12</strength>\r\n\t\t<path>\r\n\t\t\t<point x=\"80\" z=\"117.72\" />\r\n\t\t\t<point x=\"240\" z=\"117.72\" />\r\n\t\t\t<point x=\"240\" z=\"57.7199\" />\r\n\t\t\t<point x=\"80\" z=\"57.7199\" />\r\n\t\t\t<point x=\"81\" z=\"118.72\" />\r\n\t\t</path>\r\n\t</flock>\r\n");
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        // The second file uses the same number and element with "_Obstacles_", so both map to the
        // same LevelInfo.
        levelName = "Level" + System.Convert.ToString(levelNumber) + "_Obstacles_" + ManagerSettings.World_Elems[index] + ".xml";

        filenames = new string[] { Application.dataPath + "/AssetBundleAssets/LevelData/" + levelName };
        settings = new XmlWriterSettings {
            Indent = true,
            IndentChars = "\t",
            // it explicitly specifies it not to have the byte order mark
            Encoding = new UTF8Encoding(false)
        };
        using (XmlWriter writer = XmlWriter.Create(filenames[0], settings))
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("level"); 

            // The terrain block takes the width and height entered in the form and is followed by
            // one sample obstacle.
            writer.WriteRaw(
                "\r\n\t<terrain>\r\n\t\t<width>"+width+"</width>\r\n\t\t<height>"+mLevelHeight+"</height>\r\n\t</terrain>\r\n\t<obstacles>\r\n\t\t<obstacle>\r\n\t\t\t<obstacletype>OBSTACLE_TREE</obstacletype>\r\n\t\t\t<position>\r\n\t\t\t\t<x>24.16944</x>\r\n\t\t\t\t<y>10.89318</y>\r\n\t\t\t\t<z>213.8794</z>\r\n\t\t\t</position>\r\n\t\t</obstacle>\r\n\t</obstacles>\r\n");
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
    }
    #endregion
}
/// <summary>
/// Identifies one selectable level by element, number, start mode and daily dungeon mode; its
/// field-wise equality is what Contains checks.
/// </summary>
public struct LevelInfo {
    public WorldElements mElement;
    public int mLevelNumber;
    public StartModeType mMode;
    public DailyDungeonMode mDDMode;

    /// <summary>
    /// The defaults DRAW and NONE describe a regular page-0 level.
    /// </summary>
    public LevelInfo(int number, WorldElements element_type, StartModeType mode = StartModeType.DRAW, DailyDungeonMode ddMode = DailyDungeonMode.NONE) {
        mLevelNumber = number;
        mElement = element_type;
        mMode = mode;
        mDDMode = ddMode;
    }
}
