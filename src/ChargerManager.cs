/*
 * Keeps the level's charger groups as a shared instance. Each group has one object chosen by
 * charger type plus a list of proximity node objects parented under it; all groups sit under a
 * single "Chargers" container. A charger is addressed by a ChargerIndex, which is the group's
 * position in m_chargerGroups and the node's position in that group's list. Removing a node
 * renumbers the nodes after it. Removing a group's last node destroys the group and leaves a null
 * slot, so other groups keep their positions. CleanUp destroys all of it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One group: its object, its node objects in index order, its type, and the id written to the
/// SWITCH_GROUP_ID attribute.
/// </summary>
public class ChargerGroupContainer {

  public int uniqueID;
  public GameObject m_groupObject;

  public List<GameObject> m_chargers = new List<GameObject>();

  public ChargerType type;
}

/// <summary>
/// Group and node position pair; a value of -1 in either field marks it invalid.
/// </summary>
public struct ChargerIndex
{
  private const int INVALID_CHARGER_GROUP_ID = -1;
  private const int INVALID_CHARGER_ID = -1;

  private int m_groupID;
  private int m_chargerID;

  public ChargerIndex(int g, int c) {
    m_groupID = g;
    m_chargerID = c;
  }

  public int groupID {
    get { return m_groupID; }
  }

  public int chargerID {
    get { return m_chargerID; }
  }

  public static ChargerIndex InvalidIndex {
    get { return new ChargerIndex(INVALID_CHARGER_GROUP_ID, INVALID_CHARGER_ID); }
  }

  /// <summary>
  /// Both parts must differ from -1 for the index to be valid.
  /// </summary>
  public bool IsValid() {
    return ((m_groupID != INVALID_CHARGER_GROUP_ID) && (m_chargerID != INVALID_CHARGER_ID));
  }

  public override string ToString () {
    return "ChargerIndex("+groupID +","+ chargerID + ")";
  }
}

public class ChargerManager  {

  private const float m_DEFAULT_Z = 1.0f;
  private const float m_DISTANCE_THRESHOLD = 5.0f;

  private static ChargerManager m_instance;

  private GameObject m_chargerContainer;
  private bool m_bAllVisible = true;


  private ArrayList m_chargerGroups;
  /// <summary>
  /// Next group id; it goes up by one for each group added.
  /// </summary>
  private static int m_chargerGroupID;

  private ChargerManager() {
    // Creates the group list, so the instance is usable as soon as the static constructor has run.
    Awake();
  }

  static ChargerManager() {
    m_instance = new ChargerManager();
    m_chargerGroupID = 0;
  }
    
  public static ChargerManager Instance {
    get { return m_instance; }
  }
  
  public IEnumerator ChargersEnumerator {
    get { return m_chargerGroups.GetEnumerator(); }
  }
    
  public ChargerGroupContainer GetChargerGroup (int groupID) {
    // groupID is a list position; for a removed group this returns null.
    return (ChargerGroupContainer)m_chargerGroups[groupID];
  }
    
  public GameObject GetCharger (int groupID, int index) {
    ChargerGroupContainer group = (ChargerGroupContainer)m_chargerGroups[groupID];
        
    return group.m_chargers[index];
  }
    
  private void Awake () {
    m_chargerGroups = new ArrayList();
  }
    
  public void CleanUp () {
    // Removed groups are null slots and are skipped.
    foreach (ChargerGroupContainer g in m_chargerGroups) {
      if (g == null) continue;
        
      foreach (GameObject c in g.m_chargers) {
        if (c != null) GameObject.Destroy(c);
      }
        
      g.m_chargers.Clear();
    }
        
    m_chargerGroups.Clear();
        
    // Group objects are children of the container, so destroying it also destroys them.
    if (m_chargerContainer) {
      GameObject.Destroy(m_chargerContainer);
      m_chargerContainer = null;
    }
  }

  public bool IsVisible {
    get { return m_bAllVisible; }
  }

  /// <summary>
  /// Only each group object's renderer is toggled; the node objects are not.
  /// </summary>
  public void SetChargerVisiblity(bool bValue) {

    m_bAllVisible = bValue;

    foreach (ChargerGroupContainer group in m_chargerGroups) {

      if (group == null) continue;
      group.m_groupObject.GetComponent<Renderer>().enabled = m_bAllVisible;
    }
  }

  public void AddChargerGroup(ChargerStruct chargers) {
    // The first position creates the group and its first node, and the rest become further nodes,
    // so the list needs at least one position.
    ChargerGroupContainer group = AddChargerGroup(chargers.pos[0], chargers.type);
    foreach (Vector3 point in chargers.pos.GetRange(1, chargers.pos.Count - 1)) {
      AddChargerNode(group, point, chargers.type);
    }
  }

  // Add a new charger group.
  // This function will automatically create a charger as an initial charger for this group.
  public ChargerGroupContainer AddChargerGroup(Vector3 position, ChargerType type = ChargerType.POWER) {
        
    if (m_chargerContainer == null) {
      // The shared parent is created lazily on first use.
      m_chargerContainer = new GameObject("Chargers");
    }

    GameObject obj;

    // Types other than the three listed fall back to the power object.
    switch(type) {
      case ChargerType.POWER: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_CHARGER_POWER); 
        break;
      case ChargerType.SHIELD: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_CHARGER_SHIELD);
        break;
      case ChargerType.REVIVE:
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_CHARGER_REVIVE);
        break;
      default: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_CHARGER_POWER);
        break;
    }

    obj.transform.parent = m_chargerContainer.transform;
    // Local to the container, while the first node below uses the same position.
    obj.transform.localPosition = position;
    
    GameObjectManager.Instance.SetAttribute<int>(obj, AttributeKeys.SWITCH_GROUP_ID, m_chargerGroupID);
        
    ChargerGroupContainer group = new ChargerGroupContainer();
    
    group.uniqueID = m_chargerGroupID;
    group.m_groupObject = obj;
    group.type = type;
        
    // The initial node gets index 0.
    AddChargerNode(group, position, type);
        
    m_chargerGroups.Add(group);
        
    m_chargerGroupID ++;

    // Only in boss-rush play, not in editing, is the group object registered with BossRushManager.
    if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && LevelManager.Instance.Mode == EditMode.NONE) {
      BossRushManager.Instance.GobList.Add(obj);
    }

    return group;
  }
    
  // Add an new charger node to an existing group
  public GameObject AddChargerNode(ChargerGroupContainer group, Vector3 position, ChargerType type = ChargerType.POWER) {
    
    GameObject obj;

    switch(type) {
      case ChargerType.POWER: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_PROXIMITY_POWER); 
        break;
      case ChargerType.SHIELD: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_PROXIMITY_SHIELD);
        break;
      case ChargerType.REVIVE:
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_PROXIMITY_REVIVE);
        break;
      default: 
        obj = GameObjectManager.Instance.CreateGameObject(GameObjectType.SWITCH_PROXIMITY_POWER);
        break;
    }
    
    // must set its position first before parent binding
    Utility.SetPosition (obj.transform, position);
    obj.transform.parent = group.m_groupObject.transform;
    
    // store information about the group this belongs to.
    GameObjectManager.Instance.SetAttribute<int>(obj, AttributeKeys.SWITCH_GROUP_ID, group.uniqueID);
        
    // The new node's index is the count before adding, so ids run 0, 1, 2 in order of creation.
    int index = group.m_chargers.Count;
    GameObjectManager.Instance.SetAttribute<int>(obj, AttributeKeys.SWITCH_ID, index);
    
    // Announces the new node with its index, group id and position.
    new MessageSwitchCreate(index, group.uniqueID, position);

    group.m_chargers.Add(obj);
    
    return obj;
  }
    
  public void RemoveCharger (Vector3 point) {
    ChargerIndex index = FindCharger (point, m_DISTANCE_THRESHOLD);
        
    if (index.IsValid()) {
      RemoveCharger(index.groupID, index.chargerID);
    }
  }
    
  public void RemoveCharger (int groupID, int chargerID) {
    RemoveCharger(new ChargerIndex(groupID, chargerID));
  }
    
  public void RemoveCharger (ChargerIndex id) {
    if (id.IsValid()) {

      ChargerGroupContainer group = GetChargerGroup(id.groupID);
      GameObject obj = group.m_chargers[id.chargerID];

      // Removing shifts later nodes down. With four nodes and index 1 removed, the old nodes 2 and
      // 3 become 1 and 2, and their SWITCH_ID attributes are rewritten to match.
      group.m_chargers.RemoveAt(id.chargerID);

      // update all attribute of objects after this index;
      if (id.chargerID != group.m_chargers.Count) {
        for (int i = id.chargerID; i < group.m_chargers.Count; ++i) {
          GameObject target = group.m_chargers[i];

          GameObjectManager.Instance.SetAttribute<int>(target,
                                                       AttributeKeys.SWITCH_ID,
                                                       i);
        }
      }

      GameObjectManager.Instance.DestroyGameObject(obj);
      // The slot is set to null rather than removed so the positions of later groups, and the
      // indices that refer to them, stay the same.
      if (group.m_chargers.Count == 0) {
        GameObjectManager.Instance.DestroyGameObject(group.m_groupObject);
        group.m_groupObject = null;
        group.m_chargers = null;
        m_chargerGroups[id.groupID] = null;
      }             
    }
    else if (Debug.isDebugBuild) {
      Debug.LogWarning("Charger GameObject " + id.groupID + "," + id.chargerID + " is invalid");
    }
  }
    
  public bool IsCharger (Vector3 p) {
    return FindCharger(p, m_DISTANCE_THRESHOLD).IsValid();
  }
    
  /// <summary>
  /// Matches on a square of half-side threshold in x and y only. With threshold 5 and point
  /// (10,10), a node at (13,8) matches.
  /// </summary>
  public ChargerIndex FindCharger (Vector3 p, float threshold) {
        
    ChargerIndex id = ChargerIndex.InvalidIndex;  
    
    bool found = false;
    int groupCount = 0;
        
    foreach (ChargerGroupContainer group in m_chargerGroups) {

      // Null slots still advance the counter, keeping it equal to the list position.
      if (group == null) {
        groupCount ++;
        continue;
      }

      int chargerCount = 0;
      
      foreach (GameObject obj in group.m_chargers) {
        // The node counter only advances for live objects.
        if (obj) {
          Vector3 v = obj.transform.position;
          
          // Scanning continues through the group, so the last matching node in the first matching
          // group is returned.
          if ((Mathf.Abs(p.x - v.x) < threshold) &&
              (Mathf.Abs(p.y - v.y) < threshold)) {
            // create a charger index with group id and charger id
            id = new ChargerIndex(groupCount, chargerCount);
            
            found = true;
          }
          ++ chargerCount;
        }
      }
      if (found) {
        break;
      }
      else {
        ++ groupCount;
      }
    }
        
    // Returns InvalidIndex when nothing is within the threshold.
    return id;
  }
    
  public void MoveCharger (ChargerIndex id, Vector3 p) {
    GameObject charger = GetCharger(id.groupID, id.chargerID);
    // Keeps the node's local z while setting the world x and y.
    p.z = charger.transform.localPosition.z;
    charger.transform.position = p;
  }
    
  public void MoveChargerByDelta (ChargerIndex id, Vector3 delta) {
    // Delta z is dropped so nodes stay on their plane; the move is applied in local space.
    delta.z = 0f;
    
    GameObject charger = GetCharger(id.groupID, id.chargerID);
    charger.transform.localPosition += delta;
  }

}
