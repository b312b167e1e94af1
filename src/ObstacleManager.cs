using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The obstacles of a level, by ID: it makes them through GameObjectManager, gives each its
/// outline (the polygon of offsets around its position) and radius, finds the one under a point,
/// moves, resizes and removes them, and shows or hides them all.
/// </summary>
public sealed class ObstacleManager
{
    private static readonly ObstacleManager m_instance = new ObstacleManager();

    private Dictionary<int, GameObject> m_obstacles = new Dictionary<int, GameObject>();
    private int m_nextID;
    private bool m_isVisible = true;

    private ObstacleManager()
    {
    }

    public static ObstacleManager Instance
    {
        get { return m_instance; }
    }

    public Dictionary<int, GameObject>.Enumerator ObstacleEnumerator
    {
        get { return m_obstacles.GetEnumerator(); }
    }

    public bool IsVisible
    {
        get { return m_isVisible; }
    }

    /// <summary>
    /// Makes an obstacle of that type at the position and gives it the next ID.
    /// </summary>
    public GameObject AddObstacle(Vector3 position, GameObjectType type)
    {
        GameObject obstacle = GameObjectManager.Instance.CreateGameObject(type);
        Utility.SetPosition(obstacle.transform, position);

        int id = m_nextID++;
        ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
        if (controller != null)
        {
            controller.ObstacleID = id;
            controller.Body.Type = (int)type;
            controller.Body.IsVisible = m_isVisible;
            UpdateOutline(controller);
        }
        if (obstacle.GetComponent<ComponentAttributes>() != null)
        {
            GameObjectManager.Instance.SetAttribute(obstacle, AttributeKeys.OBSTACLE_ID, id);
        }
        m_obstacles[id] = obstacle;
        return obstacle;
    }

    public GameObject GetObstacle(int id)
    {
        GameObject obstacle;
        m_obstacles.TryGetValue(id, out obstacle);
        return obstacle;
    }

    /// <summary>
    /// The type of the obstacle with that ID, as a GameObjectType number.
    /// </summary>
    public int FindObstacleType(int id)
    {
        GameObject obstacle = GetObstacle(id);
        ComponentObstacleController controller = obstacle != null ? obstacle.GetComponent<ComponentObstacleController>() : null;
        return controller != null ? controller.Body.Type : (int)GameObjectType.NULL;
    }

    /// <summary>
    /// The ID of the obstacle whose outline holds the point, or within whose radius it lies; -1 if
    /// none.
    /// </summary>
    public int FindObstacle(Vector3 point)
    {
        foreach (KeyValuePair<int, GameObject> entry in m_obstacles)
        {
            ComponentObstacleController controller = entry.Value.GetComponent<ComponentObstacleController>();
            if (controller == null)
            {
                continue;
            }
            Vector3[] outline = controller.GetPoints();
            if (outline.Length >= 3 && Polygon.IsPointInPolygon(point, new List<Vector3>(outline)))
            {
                return entry.Key;
            }
            Vector3 centre = entry.Value.transform.position;
            if (new Vector2(point.x - centre.x, point.y - centre.y).magnitude <= controller.Radius)
            {
                return entry.Key;
            }
        }
        return -1;
    }

    public void RemoveObstacle(int id)
    {
        GameObject obstacle;
        if (m_obstacles.TryGetValue(id, out obstacle))
        {
            m_obstacles.Remove(id);
            GameObjectManager.Instance.DestroyGameObject(obstacle);
        }
    }

    /// <summary>
    /// Removes the obstacle under the point, if there is one.
    /// </summary>
    public void RemoveObstacle(Vector3 point)
    {
        int id = FindObstacle(point);
        if (id != -1)
        {
            RemoveObstacle(id);
        }
    }

    public void MoveObstacle(int id, Vector3 position)
    {
        GameObject obstacle = GetObstacle(id);
        if (obstacle == null)
        {
            return;
        }
        MoveObstacleByDelta(id, position - obstacle.transform.position);
    }

    public void MoveObstacleByDelta(int id, Vector3 delta)
    {
        GameObject obstacle = GetObstacle(id);
        if (obstacle == null)
        {
            return;
        }
        ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
        if (controller != null)
        {
            controller.Move(delta);
            UpdateOutline(controller);
        }
        else
        {
            obstacle.transform.position += delta;
        }
    }

    /// <summary>
    /// Gives the obstacle its outline: the offsets around its position.
    /// </summary>
    public void PolygonOffSet(GameObject obstacle, List<Vector3> offsets)
    {
        ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
        if (controller == null)
        {
            return;
        }
        controller.SetOffSets(offsets);
        UpdateOutline(controller);
    }

    public void SetObstacleRadius(GameObject obstacle, float radius)
    {
        ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
        if (controller != null)
        {
            controller.Radius = radius;
        }
    }

    /// <summary>
    /// Resizes a rectangular trap: it is centred on the point, halfWidth and halfHeight from its
    /// centre to its sides.
    /// </summary>
    public void SetDynamicTraps(GameObject obstacle, Vector3 centre, float halfWidth, float halfHeight)
    {
        ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
        if (controller == null)
        {
            return;
        }
        controller.Move(centre - obstacle.transform.position);
        controller.Width = halfWidth * 2f;
        controller.Height = halfHeight * 2f;
        controller.SetOffSets(new List<Vector3>
        {
            new Vector3(-halfWidth, halfHeight),
            new Vector3(halfWidth, halfHeight),
            new Vector3(halfWidth, -halfHeight),
            new Vector3(-halfWidth, -halfHeight)
        });
        UpdateOutline(controller);
    }

    private static void UpdateOutline(ComponentObstacleController controller)
    {
        Vector3 position = controller.Position;
        List<Vector3> points = new List<Vector3>();
        foreach (Vector3 offset in controller.OffSets)
        {
            points.Add(position + offset);
        }
        controller.SetPoints(points);
    }

    public void SetObstacleVisiblity(bool isVisible)
    {
        m_isVisible = isVisible;
        foreach (GameObject obstacle in m_obstacles.Values)
        {
            ComponentObstacleController controller = obstacle.GetComponent<ComponentObstacleController>();
            if (controller != null)
            {
                controller.Body.IsVisible = isVisible;
            }
            foreach (Renderer renderer in obstacle.GetComponentsInChildren<Renderer>(true))
            {
                renderer.enabled = isVisible;
            }
        }
    }

    /// <summary>
    /// Forgets every obstacle; their objects go with the level.
    /// </summary>
    public void CleanUp()
    {
        m_obstacles.Clear();
        m_nextID = 0;
    }
}
