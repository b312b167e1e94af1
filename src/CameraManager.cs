/*
 * Drives the main orthographic camera as a single shared instance: SceneInit binds the scene
 * camera, then Init sets the world bounds, places the camera and starts scrolling, and
 * DoUpdate/DoFixedUpdate are called each frame only after that. The unshaken base position lives
 * in m_camOriPos; every move passes through MoveCameraTo, which clamps it to the bounds and writes
 * base plus shake offset to the transform. Zooming, automatic scrolling, shake and a boss-rush
 * fast-forward all change that shared base or the orthographic size. Pausing the game toggles
 * scrolling.
 */
using UnityEngine;


public sealed class CameraManager {

	private static readonly CameraManager instance = new CameraManager();

	private CameraManager()	{
	
	}

	public static CameraManager Instance{
		get { return instance; }
	}

	static CameraManager ()	{
		
	}

	/// Variable section 
	private float m_N;	// north
	/// <summary>
	/// Horizontal and top bounds that MoveCameraTo clamps the camera against; IncrementHeight
	/// raises the top bound.
	/// </summary>
	private float m_W;	// west
	private float m_E;	// east

	/// <summary>
	/// Extra width allowed past the east bound, scaled by the current zoom in MoveCameraTo.
	/// </summary>
	private float m_toolBar;	

	private float m_orthoSize = 100f;
	private float m_targetOrthoSize = 120f;
	
	private bool m_bCameraShake = false;
	private Vector3 m_shakeOffSet = Vector3.zero;
	private bool m_bmoving = false;
	
	/// <summary>
	/// Camera position before the shake offset is added; the transform is always set to this plus
	/// m_shakeOffSet.
	/// </summary>
	private Vector3 m_camOriPos = Vector3.zero;
	private bool m_autoMoving = false;
	/// <summary>
	/// Orthographic size that ZoomInCamera returns to, saved by ZoomOutCamera.
	/// </summary>
	private float m_oldOrthoSize;
	
	private float m_MaxOrthoSize = 0f;
	
	private float m_autoSpeed = 0.0f;
	private float m_shakeElapseTime = 0.0f;
	
	private Vector3 m_autoDirection;

	private Camera m_camera;
	private Transform m_camTransform;

	private Vector3 m_startPoint;
	
	private float m_fastForwardPosY;
	private bool  m_isFastForwarding = false;
	private bool m_isInit;

	/// Public Methods section 
	public bool IsInit {
		get { return m_isInit; }
	}

	/// <summary>
	/// Turning shake off also zeroes the offset so the camera settles back on its base position.
	/// </summary>
	private bool CamShake {
		set {
			m_bCameraShake = value;
			if (!m_bCameraShake) {
				m_shakeOffSet = Vector3.zero;
			}
		}
	}

	public float MaxOrthoSize {
		get{ return m_MaxOrthoSize; }
		set{ m_MaxOrthoSize = value; }
	}

	public float ToolBar {
		get { return m_toolBar; }
		set { m_toolBar = value; }
	}

	public Vector3 CameraPosition {
		get{ return m_camTransform.position; }
	}

	public float AutoSpeed {
		get { return m_autoSpeed; }
		set { m_autoSpeed = value; }
	}

	public Camera CameraGameObject {
		get{ return m_camera; }
	}
	
	public void SceneInit() {
		m_camera = Camera.main;
		m_camTransform = m_camera.transform;
		
		// register to canvas
		SceneManager.Instance.Canvas.worldCamera = m_camera;	
		// Recorded here so a later MoveCameraTo or zoom starts from the camera's scene position.
		m_camOriPos = m_camTransform.position;
	}
	
	/// <summary>
	/// Needs SceneInit first, since it uses m_camTransform and m_camera.
	/// </summary>
	public void Init(Vector3 sp, float n, float s,float w , float e, float max){
		// World
		m_N = n;
		m_W = w;
		m_E = e;
		
		m_MaxOrthoSize = max;
		m_oldOrthoSize = m_MaxOrthoSize;
		m_toolBar = 0f;
		
		
		// The camera starts MaxOrthoSize above the start point, so the start point sits at the
		// bottom edge of the view.
		Vector3 cameraPos = new Vector3 (sp.x, sp.y + m_MaxOrthoSize,-150f);
		m_camTransform.position = cameraPos;
		m_camOriPos = m_camTransform.position;

		m_autoMoving = true;
		
		this.m_camera.transform.localEulerAngles = new Vector3(0,0,0);

		
		this.m_autoSpeed = 0.0f;
		m_autoDirection = new Vector3(0,1,0);
		
		// Any value above MaxOrthoSize is clamped down to it, so this opens fully zoomed out.
		ZoomCameraTo(m_MaxOrthoSize * 4);

		
		Messenger.Listen (typeof(MessagePauseGame), OnPauseGame);
		
		m_isInit = true;
	}
	
	public void ShakeCamera(float duration){
		m_shakeElapseTime = duration;
		CamShake = true;
	}
	
	public void MoveCameraTo(Vector3 targetV){
		float x;
		float y;
		
		// The east offset scales with zoom: with toolbar 30, ortho 100 and max 200, the view may
		// pass the east bound by 15.
		float offset_W = 0.0f * m_orthoSize / m_MaxOrthoSize;
		float offset_E = m_toolBar * m_orthoSize / m_MaxOrthoSize;
		
		// Clamping only applies outside edit mode; editors may move the camera freely.
		if (LevelManager.Instance.Mode == EditMode.NONE){
			// Half the view width is taken as 1.33 times the orthographic size. With ortho 100,
			// west bound 0 and target x 50, 50 - 133 < 0, so x becomes 133.
			if ((targetV.x - m_orthoSize * 1.33f + offset_W) < m_W) {
				x = m_W + m_orthoSize * 1.33f - offset_W; 
			}
			else if ((targetV.x + m_orthoSize * 1.33f) > (m_E + offset_E)){
				x = m_E - m_orthoSize * 1.33f + offset_E;
			}
			else {
				x = targetV.x;
			}
			
			
			// Only the north edge is clamped; there is no lower bound on y.
			if(targetV.y + m_orthoSize > m_N)
			{
				y = m_N - m_orthoSize;
			}
			else
			{
				y = targetV.y;
			}
		}
		else {
			x = targetV.x;
			y = targetV.y;
		}
		
		m_camOriPos = new Vector3(x, y, targetV.z);
		
		m_camTransform.position = m_camOriPos + m_shakeOffSet;
	}
	
	public void IncrementHeight(float increment)
	{
		m_N += increment;
	}
	
	public void ZoomCameraTo(float tOrthoSize)
	{
		m_targetOrthoSize = tOrthoSize;
		// Target size is kept within 50 and MaxOrthoSize, and applied at once rather than stepped,
		// then the position is re-clamped for the new view width.
		if(m_targetOrthoSize > m_MaxOrthoSize)
		{
			m_targetOrthoSize = m_MaxOrthoSize;
		}
		else if(m_targetOrthoSize < 50f)
		{
			m_targetOrthoSize = 50f;
		}
		
		m_orthoSize = m_targetOrthoSize;
		m_camera.orthographicSize = m_orthoSize;
		MoveCameraTo(m_camOriPos);
	}
	
	private void CameraUpdate(){
		// Reaching the target clears m_bmoving so ZoomInCamera and ZoomOutCamera accept a new
		// request.
		if(m_orthoSize == m_targetOrthoSize){
			m_bmoving = false;
			
		}
		else{
			// Size moves at most 10 units per call, so going from 100 to 130 takes three updates.
			if(m_orthoSize > m_targetOrthoSize)
				m_orthoSize = Mathf.Max(m_orthoSize - 10.0f, m_targetOrthoSize);
			else
				m_orthoSize = Mathf.Min(m_orthoSize + 10.0f, m_targetOrthoSize);
			
		}
		m_camera.orthographicSize = m_orthoSize;
		
		if (m_bCameraShake) {
			CameraShakeOffSet();
		}

		// Re-clamps and applies the shake offset every frame, even when nothing moved.
		MoveCameraTo(m_camOriPos);
	}
	
	private void CameraShakeOffSet(){
			// X and y come from two separate random points in the unit circle.
			m_shakeOffSet.x = Random.insideUnitCircle.x * 1;
			m_shakeOffSet.y = Random.insideUnitCircle.y * 1;
	}
	
	public void ZoomInCamera()
	{
		
		// Ignored while a zoom is still stepping.
		if(!m_bmoving)
		{
			m_bmoving = true;

			m_targetOrthoSize = m_oldOrthoSize;
		}
	}
	
	public void ZoomOutCamera()
	{
		if(!m_bmoving)
		{
			m_bmoving = true;
			
			m_oldOrthoSize = m_orthoSize;

			m_targetOrthoSize = m_MaxOrthoSize;
		}
	}

	private void AutoMove(float deltaTime) {
		if (m_autoMoving) {	
			// Moves the base by speed times deltaTime along the unit direction, then clamps.
			MoveCameraTo(m_camOriPos + m_autoDirection * m_autoSpeed * deltaTime);
		}
	
	}
	
	public void StartScrolling(float speed, Vector3 direction) {
		m_autoSpeed = speed;
		// Direction is normalised, so speed alone sets units per second.
		m_autoDirection = direction / direction.magnitude;
		m_autoMoving = true;
	}
	
	public void StopScrolling() { m_autoMoving = false; }
	
	public void OnPauseGame(Message msg) {
		// Each pause message flips scrolling on or off, resuming with the stored speed and
		// direction.
		if (m_autoMoving) {
			StopScrolling();
		} else {
			StartScrolling(m_autoSpeed, m_autoDirection);
		}
	}
	
	public Vector3 GetMousePosition(){
		float distance = 0f;
		return Camera.main.ScreenPointToRay (Input.mousePosition).GetPoint(distance);
	}
	
	
	public Rect GetViewportRect(){
		// Half-width is ortho size times the aspect ratio; half-height is the orthographic size.
		float orthoWidth = m_orthoSize * m_camera.aspect;
		float orthoHeight = m_camera.orthographicSize;
		
		return Rect.MinMaxRect(m_camTransform.position.x - orthoWidth, 
		                       m_camTransform.position.y + orthoHeight,   // top
		                       m_camTransform.position.x + orthoWidth, 
		                       m_camTransform.position.y - orthoHeight);  // bottom
	}
	
	public void DoFixedUpdate(float deltaTime) {
		if (m_isFastForwarding && m_isInit) {
			FlockManager.Instance.MoveFlock(new Vector3(0, 250f * deltaTime, 0));
		}
	}

	public void DoUpdate(float deltaTime) {

		if (!m_isInit) {
			return;
		}

		// Order matters: scroll first, then zoom step and clamp, then fast-forward overrides the
		// position.
		AutoMove(deltaTime);

		CameraUpdate();

		if (m_isFastForwarding) {
			// Fast-forward climbs 250 units per second and moves every flock agent by the same
			// amount so they stay in view.
			m_camOriPos.y += deltaTime * 250;
			foreach (int id in FlockManager.Instance.GetAgentIDList()) {
				GameObject agent = FlockManager.Instance.GetAgent(id);
				agent.transform.position += new Vector3 (0f, 250 * deltaTime, 0f);
			}

			// Stops exactly at the stored Y, ends boss-rush skipping and sends the dash-end GUI
			// message.
			if (m_camOriPos.y >= m_fastForwardPosY) {
				m_camOriPos.y = m_fastForwardPosY;
				m_isFastForwarding = false;
				BossRushManager.Instance.IsSkipping = false;
				new MessageGameGUI(GameGUIEvents.BOSS_RUSH_DASH_END);
			}
			m_camTransform.position = m_camOriPos + m_shakeOffSet;
		}

		if (!m_bCameraShake) {
			return;
		}

		// Counts the shake duration down each frame; shake ends on the first frame after it
		// reaches zero.
		if (m_shakeElapseTime > 0.0f && m_bCameraShake) {
			m_shakeElapseTime -= deltaTime;
		} 
		else if (m_shakeElapseTime <= 0.0f && m_bCameraShake) {
			CamShake = false;
		}
	}
	
	public Vector3 ScreenPosToPlanePos(Vector2 screenPos) {
		// Uses the camera's z as the depth passed to ScreenToWorldPoint.
		return this.m_camera.ScreenToWorldPoint (new Vector3(screenPos.x, screenPos.y, this.m_camera.transform.position.z)); 
	}
	
	public Vector2 PlanePosToScreenPos(Vector3 planePos) {
		Vector3 screenPos = this.m_camera.WorldToScreenPoint (planePos);
		return new Vector2(screenPos.x, screenPos.y);
	}
	
	public void ShiftCameraDown(){
		// Drops the base position 100 units, then re-clamps.
		m_camOriPos = new Vector3(0,-100.0f,0) + m_camOriPos;
		MoveCameraTo(m_camOriPos);
	}
	
	public void ForwardCamera(float yIncrement){
		// Stored as the absolute Y at which DoUpdate stops the fast-forward.
		m_fastForwardPosY = yIncrement;
		m_isFastForwarding=true;
		
	}
	
	public void CleanUp() {
		m_isInit = false;
	}
	
}
