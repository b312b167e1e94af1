/*
 * Records a touch-drawn stroke as a list of points and mirrors it into a LineRenderer, through one
 * shared instance. Init must run before Draw, because Init creates the GameObject and its
 * LineRenderer. Between StartSampling and StopSampling, DoUpdate appends the touch position each
 * frame it changes, stored relative to the camera position at the start, and Draw adds the
 * camera's movement back for display. StopSampling closes the shape, sets every point's z to 10
 * and bakes the camera offset into the points.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DrawingManager {

	private static readonly DrawingManager instance = new DrawingManager();
	private GameObject m_polygon;
	private LineRenderer m_lineRenderer;
	private List<Vector3> m_points;

	private bool m_bIsSampling;
	private Vector3 m_previousDrawnPoint;

	private Vector3 m_startVector;
	/// <summary>
	/// Selects which touch InputManager is read for in GetCurrentTargetPoint.
	/// </summary>
	private int m_touchID; //keep track of the touch

	private DrawingManager() {
		Awake();
	}

	public static DrawingManager Instance {
        	get {
            		return instance;
        		}
    	}

	public int TouchID {
		get { return m_touchID; }
		set { m_touchID = value; }
	}

	private void Awake() {
		m_points = new List<Vector3>();
		m_bIsSampling = false;
		m_previousDrawnPoint = Vector3.zero;
	}

	public void Init() {
		// line create
		m_polygon = new GameObject("Drawing Polygon");
		m_lineRenderer = m_polygon.AddComponent<LineRenderer>();
		m_lineRenderer.SetWidth(4, 4);
		m_lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		m_lineRenderer.receiveShadows = false;

		m_lineRenderer.material = new Material(Resources.Load<Material>("Materials/Misc/mat_line"));
	}

	public bool isSampling {
		get { return m_bIsSampling; }
	}

	public List<Vector3> Points {
		get { return m_points; }
	}

	public void ClearPoints() {
		m_points.Clear();

		if (m_lineRenderer != null)
		{
			m_lineRenderer.SetVertexCount(0);
		}
	}

	public void CleanUp() {
		ClearPoints();
		Object.Destroy(m_polygon);
	}

	public void AddPoint(Vector3 pt) {
		m_points.Add(pt);
	}

	public void StartSampling() {
		m_bIsSampling = true;
		this.m_startVector = Camera.main.transform.position;
	}

	public void StopSampling() {
		m_bIsSampling = false;
		SealPolygon();
		SetDrawnLineHeight(10f);
		SetOffSet();
		m_startVector = Vector3.zero;
	}

	public void DoUpdate() {
		if (!isSampling)
			return;
	
		{

			Vector3 pos = GetCurrentTargetPoint();

			//add a new point to the vectorList
			if (m_points.Count == 0 || m_previousDrawnPoint != pos) {
				AddPoint(pos);
				m_previousDrawnPoint = pos;
			}
		}
	}

	public void Draw() {
		m_lineRenderer.SetVertexCount(m_points.Count);
		// While sampling, points are camera-relative, so the camera's movement since the start is
		// added back. After StopSampling, SetOffSet has already added it, so zero is used.
		Vector3 offset = m_bIsSampling ? GetCameraOffSet() : Vector3.zero;
		for (int i = 0; i < m_points.Count; i++) {
			m_lineRenderer.SetPosition(i, m_points[i] + offset);
		}
	}

	private void SetDrawnLineHeight(float height)
	{
		for (int i = 0; i < m_points.Count; i++ )
		{
			Vector3 v = m_points[i];
			v.z = height;
			m_points[i] = v;
		}
	}

	private void SetOffSet()
	{
		Vector3 offset = GetCameraOffSet();
		for (int i = 0; i < m_points.Count; i++) {
			m_points[i] += offset;
		}
	}

	private Vector3 GetCameraOffSet()
	{
		// Example: a camera that started at y 100 and is now at y 130 gives an offset of (0,30,0).
		return Camera.main.transform.position - m_startVector;
	}

	private Vector3 GetCurrentTargetPoint()
	{
		Vector3 target = InputManager.Instance.GetTouchWorldPosition(m_touchID) - GetCameraOffSet();
		target.z = 10f;

		return target;
	}

	private void SealPolygon() {
		// With fewer than three points the stroke is left open.
		if (m_points.Count < 3)// not a triangle bye bye!
			return;

		if (m_points[m_points.Count - 1] != m_points[0])
			AddPoint(m_points[0]);
	}

}
