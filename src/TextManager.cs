/*
 * Reads tab-separated text sheets from the Data folder under streaming assets and keeps one copy
 * of each text per localisation: level descriptions, intro and ending lines, and dialogue XML
 * documents keyed by names such as Level5_Dialogue. Init must run before any getter, since it
 * allocates the per-localisation arrays and then loads UI text, level descriptions, dialogue and
 * the world-map level count. SetLocalization picks which slot the getters read. LoadDialogue walks
 * the dialogue sheet row by row as a small state machine, opening one XML document per heading row
 * for each language column and filling each frame's title, sound and images from its portrait ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System;

public class TextManager
{
	/// <summary>
	/// Number of language columns kept: sheet column 7 goes to slot 0 and column 8 to slot 1;
	/// columns from 9 on are dropped by the index guards in the loaders.
	/// </summary>
	const int LOCALIZATION_COUNT = 2;

	/// <summary>
	/// Values are the integers read from column 5 of the dialogue sheet. IDs from WIND (7) to
	/// DARKNESS (15) have separate appear and speak sounds, and their first-appearance flags are
	/// indexed from WIND, so FIRESTORM (9) uses flag slot 2.
	/// </summary>
	enum PortraitID
	{
		NONE = 0,
		DARKEST = 1,
		DARKES = 2,
		DARKEC = 3,
		DARKESC = 4,
		DARK = 5,
		FIRE = 6,
		WIND = 7,
		LIGHTNING = 8,
		FIRESTORM = 9,
		VOLCANO = 10,
		EARTH = 11,
		MUD = 12,
		WATER = 13,
		ICE = 14,
		DARKNESS = 15
	}

	/// <summary>
	/// Created when the class is first used; the constructor only calls the empty Awake, so no text
	/// exists until Init is called.
	/// </summary>
	static TextManager m_instance = new TextManager();

	/// <summary>
	/// Starts at the enum's zero value and indexes every per-localisation array in the getters, so
	/// it must stay below LOCALIZATION_COUNT.
	/// </summary>
	Localizations m_currLocalisation;
	/// <summary>
	/// Each of these arrays holds LOCALIZATION_COUNT entries and stays null until Init, so a getter
	/// called earlier throws.
	/// </summary>
	Dictionary<int, string>[] m_levelDescs;
	List<string>[] m_introDialogue;
	List<string>[] m_endingDialogue;
	public Dictionary<string, string>[] m_dialogueXMLs;
	
	TextManager() { Awake(); }
	
	public static TextManager Instance
	{
		get { return m_instance; }
	}
	
	/// <summary>
	/// Returns the stored list itself, so a caller that changes it changes the loaded text.
	/// </summary>
	public List<string> IntroDialogue
	{
		get { return m_introDialogue[(int)m_currLocalisation]; }
	}
	
	public List<string> EndingDialogue
	{
		get { return m_endingDialogue[(int)m_currLocalisation]; }
	}
	
	public Dictionary<string, string> DialogueXMLs
	{
		get { return m_dialogueXMLs[(int)m_currLocalisation];	}
	}
	
	void Awake()
	{
	}
	
	/// <summary>
	/// Both branches read the file from the Data subfolder. When the streaming assets path is a URL
	/// (it contains "://"), the file is fetched with WWW and the loop spins until the request is
	/// done, blocking the caller; otherwise it is read straight from disk.
	/// </summary>
	public static string LoadTextFromStreamingAsset(string filename)
	{
		if (Application.streamingAssetsPath.Contains("://")) {
			WWW www = new WWW(Path.Combine(Path.Combine(Application.streamingAssetsPath, "Data"), filename));
			while (!www.isDone) {}
			return www.text;
		}	else
			return File.ReadAllText(Path.Combine(Path.Combine(Application.streamingAssetsPath, "Data"), filename));
	}
	
	/// <summary>
	/// Calling this again replaces all loaded text with fresh collections. LoadLevelDesc and
	/// LoadDialogue each parse the same dialogue sheet on their own.
	/// </summary>
	public void Init()
	{
		m_levelDescs = new Dictionary<int, string>[LOCALIZATION_COUNT];
		m_introDialogue = new List<string>[LOCALIZATION_COUNT];
		m_endingDialogue = new List<string>[LOCALIZATION_COUNT];
		m_dialogueXMLs = new Dictionary<string, string>[LOCALIZATION_COUNT];
		for (int localisation = 0; localisation < LOCALIZATION_COUNT; localisation++)
		{
			m_levelDescs[localisation] = new Dictionary<int, string>();
			m_introDialogue[localisation] = new List<string>();
			m_endingDialogue[localisation] = new List<string>();
			m_dialogueXMLs[localisation] = new Dictionary<string, string>();
		}
		
		if (Debug.isDebugBuild)
		{
			Debug.Log("Persistent Data Path: " + Application.persistentDataPath);
			Debug.Log("Streaming Assets Path: " + Application.streamingAssetsPath);
		}
		
		LoadGameText();
		LoadLevelDesc();
		LoadDialogue();
		LoadWorldMap();
	}
	
	public void SetLocalization(Localizations inst_localization)
	{
		m_currLocalisation = inst_localization;
	}
	
	void LoadWorldMap()
	{
		string contents = LoadTextFromStreamingAsset("Dark Dot Database - WorldMap.tsv");
		string[][] rows = contents.Split('\n').Select(o => o.Split('\t')).ToArray();
		
		// Only the number of rows is used: the count of newline-separated pieces minus the header,
		// so a header plus three level lines with no trailing newline gives 3.
		ManagerSettings.World_MaxLevelCount = rows.Length - 1;
	}
	
	/// <summary>
	/// Builds level number to description maps from the dialogue sheet: column 2 holds the level
	/// number and columns 7 and up hold one text per language. For a row with "3" in column 2 and
	/// "A", "B" in columns 7 and 8, slot 0 gets 3 → "A" and slot 1 gets 3 → "B".
	/// </summary>
	void LoadLevelDesc()
	{
		string contents = LoadTextFromStreamingAsset("Master Text Document - Dialogue.tsv");
		string[][] rows = contents.Split('\n').Select(o => o.Split('\t')).ToArray();
		
		// Row 0 is a header. Rows without a column 2, such as the empty one after a trailing
		// newline, or whose column 2 is not an integer are skipped, so only numbered level rows
		// give descriptions.
		for (int row = 1; row < rows.Length; ++row)
		{
			int level = -1;
			if(rows[row].Length < 3 || !int.TryParse(rows[row][2], out level))
				continue;
			else
			{
				// localisations
				for(int index = 7; index < rows[row].Length; ++index)
				{
					// Dictionary.Add throws on a level number already present, so each level
					// number may appear in column 2 only once in the sheet.
					if(index - 7 < m_levelDescs.Length)
						m_levelDescs[index - 7].Add(level, rows[row][index]);
				}
			}
		}
	}
	
	/// <summary>
	/// TryGetValue sets the out value to null when the level is missing, so an unknown level yields
	/// null, not the empty string assigned just above.
	/// </summary>
	public string GetLevelDesc(int level)
	{
		string result = string.Empty;
		m_levelDescs[(int)m_currLocalisation].TryGetValue(level, out result);
		return result;
	}
	
	/// <summary>
	/// Turns the dialogue sheet into per-language XML strings plus intro and ending line lists.
	/// Column 2 marks sections and headings, column 4 a trigger, column 5 the portrait ID, and
	/// columns 7 and up the text in each language. Rows start out as intro text; after an "Ending"
	/// cell they are ending text until the next non-empty column-2 cell, and later rows fill the
	/// XML document opened by the latest heading.
	/// </summary>
	void LoadDialogue()
	{
		//Load Tab file
		string contents = LoadTextFromStreamingAsset("Master Text Document - Dialogue.tsv");
		string[][] rows = contents.Split('\n').Select(o => o.Split('\t')).ToArray();
		
		//Setup Xml Document
		XmlWriterSettings xws = new XmlWriterSettings();
		// Settings request tab indentation and UTF-8 without a byte-order mark.
		xws.Indent = true;
		xws.IndentChars = "	";
		xws.Encoding = new UTF8Encoding(false);
		
		//vars
		WorldElements currElement = WorldElements.Dark;
		int currLevel = 0;
		// Non-empty exactly while a <dialogue> element is open in the writers; decides whether one
		// must be closed before the next is opened or the document ends.
		string currTriggerString = string.Empty;
		// Key under which the open document is stored when it is closed.
		string currdialogueXML = string.Empty;
		// Set by an "END HERE" cell; the rest of that row and all later rows are skipped.
		bool exitFlag = false;
		bool collectIntroDiag = true;
		bool isReadingEnding = false;
		// One writer and one string buffer per language column; both stay null until the first
		// heading row opens a document.
		XmlWriter[] xmlWriter = new XmlWriter[LOCALIZATION_COUNT];
		UTF8StringWriter[] stringWriter = new UTF8StringWriter[LOCALIZATION_COUNT];
		// Per-document flags for the boss portraits WIND to DARKNESS, reset to true at each
		// heading so each boss's first frame in a document gets its appear sound.
		bool[] isFirstAppearance = new bool[10];
		
		//Parse tab file to xml
		for (int row = 1; row < rows.Length; ++row)
		{
			// Reset per row, so a text row without a column-5 ID uses 0 (NONE): the default title
			// and sound and no portrait images.
			int currPortraitID = 0;
			
			if (exitFlag) break;
			// Cells are read left to right from column 2, so the column-5 portrait ID is known
			// before the text columns of the same row.
			for (int cell = 2; cell < rows[row].Length; ++cell)
			{
				//End
				string rowptr = rows[row][cell];
				if (rowptr == "END HERE")
				{
					exitFlag = true;
					break;
				}
					
				// Empty cells change no state.
				if (rowptr == string.Empty)
					continue;
				
				//Intro
				if(rowptr == "Intro")
				{ collectIntroDiag = true; }
				else if (rowptr == "Ending")
				{
					collectIntroDiag = false;
					isReadingEnding = true;
				}
				else if (isReadingEnding)	//After reading every text of ending dialogue, null it
				{
					// Any column-2 cell reaching here is non-empty, so the first column-2 text
					// after the Ending row ends ending mode; that cell then goes through the
					// checks below like any other column-2 cell.
					if (cell == 2 && rowptr != string.Empty)
					{
						isReadingEnding = false;
					}
				}
				
				//is Level or World Map row
				int isLevel = -1;
				// Skips one-word column-2 cells that are not integers, such as "Intro" and
				// "Ending". isLevel keeps -1 for multi-word cells and for other columns, since
				// TryParse is only reached for a one-word column-2 cell.
				if (rowptr.Split(' ').Length == 1 && cell == 2 && !int.TryParse(rowptr, out isLevel))
					continue;
				
				switch(cell)
				{
					// A heading row: "Tutorial N" names a tutorial document for level N, a bare
					// integer names a world-map one, and other multi-word cells are ignored, as
					// are headings met in intro or ending mode.
					case 2:
						if(collectIntroDiag || isReadingEnding)
							break;
						if(rowptr.Split(' ')[0] == "Tutorial")
						{
							currElement = (WorldElements)Enum.Parse(typeof(WorldElements), rowptr.Split(' ')[0]);
							// int.Parse throws if the second word is not an integer, and nothing
							// here catches it.
							currLevel = int.Parse(rowptr.Split(' ')[1]);
						}
						else
						{
							if(rowptr.Split(' ').Length > 1)
								break;
							currElement = WorldElements.World_Map;
							// Reaching here means the cell was a single integer word, so isLevel
							// holds its value.
							currLevel = isLevel;
						}
						
						//Close lang xml doc, open next xmldoc
						for (int i = 0; i < LOCALIZATION_COUNT; ++i)
						{
							XmlWriter currWriter = xmlWriter[i];
							// currSW keeps the previous buffer, so leaving the using disposes the
							// finished buffer while the new one stored in stringWriter[i] stays
							// open; on the first heading both are null and only a new document is
							// opened.
							using(StringWriter currSW = stringWriter[i])
							{
								// Closes an open <dialogue> before the <dialogues> root is ended.
								if (currTriggerString != string.Empty)
									currWriter.WriteEndElement();
								if(currWriter != null)
								{
									currWriter.WriteEndElement();
									currWriter.WriteEndDocument();
									currWriter.Flush();
									// The string is read after ending and flushing the document; a
									// repeated heading name overwrites the earlier document.
									m_dialogueXMLs[i][currdialogueXML] = currSW.ToString();
									currSW.Flush();
									currSW.Close();
								}
								// Worked names: heading "5" gives Level5_Dialogue, heading "0"
								// gives External_Dialogue, and "Tutorial 2" gives Level2_Dialogue_
								// followed by the World_Elems entry for Tutorial.
								string levelString = currLevel > 0 ? "Level" + currLevel : "External";
								string elemString = currElement == WorldElements.World_Map ?
									string.Empty : "_" + ManagerSettings.World_Elems[(int)currElement];
								currdialogueXML = levelString + "_Dialogue" + elemString;
								stringWriter[i] = new UTF8StringWriter();
								currWriter = XmlWriter.Create(stringWriter[i], xws);
								currWriter.WriteStartDocument();
								currWriter.WriteStartElement("dialogues");
								xmlWriter[i] = currWriter;
							}
						}
						// The new documents start with no <dialogue> open and with every boss flag
						// set to true.
						currTriggerString = string.Empty;
						for(int i = 0; i < isFirstAppearance.Length; i++)
							isFirstAppearance[i] = true;
						
						break;	
					// A trigger cell closes the open <dialogue> in every language and opens a new
					// one carrying this trigger; a heading must come first, since the writers are
					// created there.
					case 4:
						if(collectIntroDiag || isReadingEnding)
							break;
						for (int i = 0; i < LOCALIZATION_COUNT; ++i)
						{
							XmlWriter currWriter = xmlWriter[i];
							if (currTriggerString != string.Empty)
								currWriter.WriteEndElement();
						}
						currTriggerString = rowptr;
						for (int i = 0; i < LOCALIZATION_COUNT; ++i)
						{
							XmlWriter currWriter = xmlWriter[i];
							currWriter.WriteStartElement("dialogue");
							currWriter.WriteAttributeString("trigger", currTriggerString);
						}
						break;
					case 5:
						// Int32.Parse throws on a portrait cell that is not an integer.
						currPortraitID = Int32.Parse(rowptr);
						break;
				}
				
				// Text columns: the language slot is cell minus 7, so column 8 goes to slot 1.
				// Intro and ending text go to the line lists; other text becomes a frame in that
				// language's open document.
				if (cell > 6)
				{
					if(collectIntroDiag)
					{
						if(cell - 7 < m_introDialogue.Length)
							m_introDialogue[cell - 7].Add(rowptr);
						continue;
					}

					if(isReadingEnding)
					{
						if(cell - 7 < m_endingDialogue.Length)
							m_endingDialogue[cell - 7].Add(rowptr);
						continue;
					}

					if(cell - 7 >= xmlWriter.Length)
						continue;
					XmlWriter currXmlWriter = xmlWriter[cell - 7];
					// Each frame is written as <frame title><sound
					// soundname/><text>CDATA</text><portraits>images</portraits></frame>; the
					// CDATA section keeps markup characters in the cell text as literal text.
					currXmlWriter.WriteStartElement("frame");
					currXmlWriter.WriteAttributeString("title", GetTitleFromID(currPortraitID));
					currXmlWriter.WriteStartElement("sound");
					// Bosses (WIND and above) get their appear sound on their first frame after a
					// heading and the speak sound after that; WATER (13) uses flag slot 6.
					if(currPortraitID >= (int)PortraitID.WIND)
					{
						currXmlWriter.WriteAttributeString("soundname", GetSoundNameFromID(currPortraitID, isFirstAppearance[currPortraitID - (int)PortraitID.WIND]));
						isFirstAppearance[currPortraitID - (int)PortraitID.WIND] = false;
					}
					else
						currXmlWriter.WriteAttributeString("soundname", GetSoundNameFromID(currPortraitID, false));
					currXmlWriter.WriteEndElement();
					currXmlWriter.WriteStartElement("text");
					currXmlWriter.WriteCData(rowptr);
					currXmlWriter.WriteEndElement();
					currXmlWriter.WriteStartElement("portraits");
					WritePortraitData(currXmlWriter, currPortraitID);
					currXmlWriter.WriteEndElement();
					currXmlWriter.WriteEndElement();
				}
			}
		}

		//Close last xmldoc
		for (int i = 0; i < LOCALIZATION_COUNT; ++i)
		{
			// Closes the document opened by the last heading, which needs at least one heading row
			// since the writers are created there. WriteEndElement closes the innermost open
			// element and WriteEndDocument closes any still open, so the stored string is complete
			// whether or not a <dialogue> was open.
			XmlWriter currWriter = xmlWriter[i];
			using(StringWriter currSW = stringWriter[i])
			{
				currWriter.WriteEndElement();
				currWriter.WriteEndDocument();
				currWriter.Flush();
				m_dialogueXMLs[i][currdialogueXML] = currSW.ToString();
				currSW.Flush();
				currWriter.Close();
				currSW.Close();
			}
		}
	}
	
	/// <summary>
	/// Maps a portrait ID to the frame title; the four dot IDs, NONE and any unknown ID share one
	/// title.
	/// </summary>
	string GetTitleFromID(int id)
	{
		switch((PortraitID)id)
		{
			case PortraitID.DARKEST:
			case PortraitID.DARKES:
			case PortraitID.DARKEC:
			case PortraitID.DARKESC:
				return "DARKEST OF TERRORS";
			case PortraitID.DARK: return "DARKLET";
			case PortraitID.FIRE: return "FLAME";
			case PortraitID.WIND: return "CYCLONE KING";
			case PortraitID.LIGHTNING: return "ELECTRIC EMPEROR";
			case PortraitID.FIRESTORM: return "QUEENFERNO";
			case PortraitID.VOLCANO: return "VOLCANICUS";
			case PortraitID.EARTH: return "RICHTER ELF";
			case PortraitID.MUD: return "LORD LANDSLIDE";
			case PortraitID.WATER: return "MAESTRA MAELSTROM";
			case PortraitID.ICE: return "FIMBULWINTER";
			case PortraitID.DARKNESS: return "DOMINUS DARK";
			default:
				return "DARKEST OF TERRORS";
		}
	}

	/// <summary>
	/// IDs 1 to 6 always give the same sound; IDs 7 to 15 give an appear sound when
	/// isFirstAppearance is true and a speak sound otherwise, e.g. WIND first gives
	/// SFX_VO_BOSS_AIR_APPEAR, then SFX_VO_BOSS_AIR_SPEAK; NONE and unknown IDs fall back to the
	/// DARKEST sound.
	/// </summary>
	string GetSoundNameFromID(int id, bool isFirstAppearance)
	{
		switch((PortraitID)id)
		{
			case PortraitID.DARKEST: return "SFX_VO_DOT_EXCLAIM";
			case PortraitID.DARKES: return "SFX_VO_DOT_ANGER";
			case PortraitID.DARKEC: return "SFX_VO_DOT_SCREAM";
			case PortraitID.DARKESC: return "SFX_VO_DOT_SPEAK";
			case PortraitID.DARK: return "SFX_VO_DOT_SPEAK";
			case PortraitID.FIRE: return "SFX_VO_FLAME";
			case PortraitID.WIND:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_AIR_APPEAR";
				else
					return "SFX_VO_BOSS_AIR_SPEAK";
			case PortraitID.LIGHTNING:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_LIGHTNING_APPEAR";
				else
					return "SFX_VO_BOSS_LIGHTNING_SPEAK";
			case PortraitID.FIRESTORM:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_FIRE_APPEAR";
				else
					return "SFX_VO_BOSS_FIRE_SPEAK";
			case PortraitID.VOLCANO:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_MAGMA_APPEAR";
				else
					return "SFX_VO_BOSS_MAGMA_SPEAK";
			case PortraitID.EARTH:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_EARTH_APPEAR";
				else
					return "SFX_VO_BOSS_EARTH_SPEAK";
			case PortraitID.MUD:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_MUD_APPEAR";
				else
					return "SFX_VO_BOSS_MUD_SPEAK";
			case PortraitID.WATER:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_WATER_APPEAR";
				else
					return "SFX_VO_BOSS_WATER_SPEAK";
			case PortraitID.ICE:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_ICE_APPEAR";
				else
					return "SFX_VO_BOSS_ICE_SPEAK";
			case PortraitID.DARKNESS:
				if(isFirstAppearance)
					return "SFX_VO_BOSS_DARK_APPEAR";
				else
					return "SFX_VO_BOSS_DARK_SPEAK";
			default: return "SFX_VO_DOT_EXCLAIM";
		}
	}
	
	/// <summary>
	/// Writes the &lt;image&gt; children of a frame's &lt;portraits&gt; element. The four dot IDs
	/// write the face at depth 1 plus a shared stand image at (20, 165) with depth -1; every other
	/// known ID writes one static image at depth -1, and NONE or unknown IDs write nothing, leaving
	/// &lt;portraits&gt; empty.
	/// </summary>
	void WritePortraitData(XmlWriter xmlWriter, int id)
	{
		switch((PortraitID)id)
		{
			case PortraitID.DARKEST:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_normal1");
				xmlWriter.WriteAttributeString("xpos", "0");
				xmlWriter.WriteAttributeString("ypos", "175");
				xmlWriter.WriteAttributeString("depth", "1");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dotstand");
				xmlWriter.WriteAttributeString("xpos", "20");
				xmlWriter.WriteAttributeString("ypos", "165");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.DARKES:
				// Animated images carry no filename of their own; each nested <frame> names one
				// texture, two here and three for DARKEC.
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "ANIMATED");
				xmlWriter.WriteAttributeString("xpos", "0");
				xmlWriter.WriteAttributeString("ypos", "175");
				xmlWriter.WriteAttributeString("depth", "1");
				xmlWriter.WriteStartElement("frame");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_angry1");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("frame");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_angry2");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dotstand");
				xmlWriter.WriteAttributeString("xpos", "20");
				xmlWriter.WriteAttributeString("ypos", "165");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.DARKEC:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "ANIMATED");
				xmlWriter.WriteAttributeString("xpos", "0");
				xmlWriter.WriteAttributeString("ypos", "168");
				xmlWriter.WriteAttributeString("depth", "1");
				xmlWriter.WriteStartElement("frame");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_argh1");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("frame");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_argh2");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("frame");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_argh3");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dotstand");
				xmlWriter.WriteAttributeString("xpos", "20");
				xmlWriter.WriteAttributeString("ypos", "165");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.DARKESC:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dot_bored");
				xmlWriter.WriteAttributeString("xpos", "0");
				xmlWriter.WriteAttributeString("ypos", "166");
				xmlWriter.WriteAttributeString("depth", "1");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/dialogue_dotstand");
				xmlWriter.WriteAttributeString("xpos", "20");
				xmlWriter.WriteAttributeString("ypos", "165");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.DARK:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/darklet");
				xmlWriter.WriteAttributeString("xpos", "605");
				xmlWriter.WriteAttributeString("ypos", "170");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();				
				break;
			case PortraitID.FIRE:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/flame");
				xmlWriter.WriteAttributeString("xpos", "580");
				xmlWriter.WriteAttributeString("ypos", "145");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();				
				break;				
			case PortraitID.WIND:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_air");
				xmlWriter.WriteAttributeString("xpos", "445");
				xmlWriter.WriteAttributeString("ypos", "95");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();				
				break;
			case PortraitID.LIGHTNING:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_electric");
				xmlWriter.WriteAttributeString("xpos", "440");
				xmlWriter.WriteAttributeString("ypos", "80");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.FIRESTORM:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_fire");
				xmlWriter.WriteAttributeString("xpos", "455");
				xmlWriter.WriteAttributeString("ypos", "110");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.VOLCANO:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_magma");
				xmlWriter.WriteAttributeString("xpos", "440");
				xmlWriter.WriteAttributeString("ypos", "85");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.EARTH:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_earth");
				xmlWriter.WriteAttributeString("xpos", "450");
				xmlWriter.WriteAttributeString("ypos", "110");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.MUD:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_mud");
				xmlWriter.WriteAttributeString("xpos", "445");
				xmlWriter.WriteAttributeString("ypos", "90");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.WATER:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_water");
				xmlWriter.WriteAttributeString("xpos", "445");
				xmlWriter.WriteAttributeString("ypos", "100");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.ICE:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_ice");
				xmlWriter.WriteAttributeString("xpos", "435");
				xmlWriter.WriteAttributeString("ypos", "80");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			case PortraitID.DARKNESS:
				xmlWriter.WriteStartElement("image");
				xmlWriter.WriteAttributeString("type", "STATIC");
				xmlWriter.WriteAttributeString("filename", "Textures/GUI/Dialogue/boss_dark");
				xmlWriter.WriteAttributeString("xpos", "440");
				xmlWriter.WriteAttributeString("ypos", "120");
				xmlWriter.WriteAttributeString("depth", "-1");
				xmlWriter.WriteEndElement();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Hands the UI text sheet, header row included, to SceneText as split rows.
	/// </summary>
	void LoadGameText()
	{
		string contents = LoadTextFromStreamingAsset("Master Text Document - UI Text.tsv");
		string[][] rows = contents.Split('\n').Select(o => o.Split('\t')).ToArray();
		
		SceneText.LoadText(rows);
	}
}
