/*
 * Swaps the boss's sprite sheet, animation layout and collider size between four dash directions
 * and idle, driven only by messages. A dash message only stores the chosen sheet, frame size,
 * column count and collider in fields and sets m_isWaitingToMove. The next messageToMoveStart
 * applies them. messageToMoveEnd plays closing frames and then raises AGENT_IDLE, which restores
 * the idle sheet. Phase messages raise m_bossLevel, which indexes every texture array, and redraw
 * idle at once. On the MAIN layer the transform is shifted during a dash and shifted back on idle.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ComponentPlaneSpriteAnimator))]
[RequireComponent(typeof(ComponentPlaneSpriteRenderer))]
public class ComponentFireBossDashing : ComponentBase {
	public Texture2D[] IdleMaterials;
	public Texture2D[] LeftMoveMaterials;
	public Texture2D[] RightMoveMaterials;
	public Texture2D[] DownMoveMaterials;
	public Texture2D[] UpMoveMaterials;

	public FireBossSpriteLayer Layer;
	public ComponentMessages messageToMoveStart;
	public ComponentMessages messageToMoveEnd;
	
	/// <summary>
	/// Frame-region sizes in texture pixels. The side pair serves left and right dashes, the up
	/// pair serves both up and down dashes, and the idle pair is used only on the MAIN layer.
	/// </summary>
	private const int m_idleWidth = 141 * 2;
	private const int m_idleHeight = 247;
	private const int m_upWidth = 138 * 2;
	private const int m_upHeight = 185 * 2;
	private const int m_sideWidth = 365;
	private const int m_sideHeight = 211;

	/// <summary>
	/// Local-position shifts applied by OffsetPosition when a dash starts and reversed by
	/// ResetPosition on idle.
	/// </summary>
	private Vector3 m_sideOffset = new Vector3(97, 0, 0) * 0.35f;
	private Vector3 m_downOffset = new Vector3(0, 89, 0) * 0.35f;

	private Vector2 m_idleColliderSize = new Vector2(65, 65);
	private Vector2 m_sideColliderSize = new Vector2(120, 60);
	private Vector2 m_vertColliderSize = new Vector2(75, 125);

	private bool m_bEnabled = false;
	private ComponentPlaneSpriteAnimator m_animator;
	private ComponentPlaneSpriteRenderer m_spriteRenderer;
	private BoxCollider2D m_boxCollider;
	/// <summary>
	/// One-based level. Every texture array is indexed with m_bossLevel - 1, so phase three needs
	/// at least three entries in each array.
	/// </summary>
	private int m_bossLevel;
	private Texture2D m_moveMaterial;
	private int m_pixelWidth;
	private int m_pixelHeight;
	private int m_columnCount;
	private Vector2 m_boxColliderSize;
	private FireBossDashDirection m_direction;
	/// <summary>
	/// Set by a Dash handler and cleared once OnMoveStart applies the stored values. A move start
	/// with nothing pending falls back to idle.
	/// </summary>
	private bool m_isWaitingToMove;
	
	public override void Init() {
		m_bossLevel = 1;
		m_animator = gameObject.GetComponent<ComponentPlaneSpriteAnimator>();
		m_spriteRenderer = GetComponent<ComponentPlaneSpriteRenderer>();
		m_boxCollider = GetComponent<BoxCollider2D>();
		m_direction = FireBossDashDirection.NONE;
		m_isWaitingToMove = false;
		Family = ComponentFamily.ATTRIBUTES;

		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
		CompMessenger.Listen(messageToMoveStart, OnMoveStart);
		CompMessenger.Listen(messageToMoveEnd, OnMoveEnd);
		CompMessenger.Listen(ComponentMessages.FIREBOSS_DASH_LEFT, DashLeft);
		CompMessenger.Listen(ComponentMessages.FIREBOSS_DASH_RIGHT, DashRight);
		CompMessenger.Listen(ComponentMessages.FIREBOSS_DASH_UP, DashUp);
		CompMessenger.Listen(ComponentMessages.FIREBOSS_DASH_DOWN, DashDown);
		CompMessenger.Listen(ComponentMessages.AGENT_IDLE, OnIdle);
		CompMessenger.Listen(ComponentMessages.BOSS_PHASE_2, OnPhaseTwo);
		CompMessenger.Listen(ComponentMessages.BOSS_PHASE_3, OnPhaseThree);
	}
	
	public void OnEnable() {
		EnableUpdates();
	}
	
	public void OnDisable() {
		DisableUpdates();
	}
	
	public override void CleanUp() {
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
		CompMessenger.Remove(messageToMoveStart, OnMoveStart);
		CompMessenger.Remove(messageToMoveEnd, OnMoveEnd);
		CompMessenger.Remove(ComponentMessages.FIREBOSS_DASH_LEFT, DashLeft);
		CompMessenger.Remove(ComponentMessages.FIREBOSS_DASH_RIGHT, DashRight);
		CompMessenger.Remove(ComponentMessages.FIREBOSS_DASH_UP, DashUp);
		CompMessenger.Remove(ComponentMessages.FIREBOSS_DASH_DOWN, DashDown);
		CompMessenger.Remove(ComponentMessages.AGENT_IDLE, OnIdle);
		CompMessenger.Remove(ComponentMessages.BOSS_PHASE_2, OnPhaseTwo);
		CompMessenger.Remove(ComponentMessages.BOSS_PHASE_3, OnPhaseThree);
	}

	private void DashLeft() {
		m_pixelWidth = m_sideWidth;
		m_pixelHeight = m_sideHeight;
		m_columnCount = 1;
		// Example: after BOSS_PHASE_2, m_bossLevel is 2 and a left dash uses LeftMoveMaterials[1].
		m_moveMaterial = LeftMoveMaterials[m_bossLevel - 1];
		m_direction = FireBossDashDirection.LEFT;
		m_isWaitingToMove = true;
		m_boxColliderSize = m_sideColliderSize;
	}

	private void DashRight() {
		m_pixelWidth = m_sideWidth;
		m_pixelHeight = m_sideHeight;
		m_columnCount = 1;
		m_moveMaterial = RightMoveMaterials[m_bossLevel - 1];
		m_direction = FireBossDashDirection.RIGHT;
		m_isWaitingToMove = true;
		m_boxColliderSize = m_sideColliderSize;
	}

	private void DashUp() {
		m_pixelWidth = m_upWidth;
		m_pixelHeight = m_upHeight;
		m_columnCount = 3;
		m_moveMaterial = UpMoveMaterials[m_bossLevel - 1];
		m_direction = FireBossDashDirection.UP;
		m_isWaitingToMove = true;
		m_boxColliderSize = m_vertColliderSize;
	}
	
	private void DashDown() {
		m_pixelWidth = m_upWidth;
		m_pixelHeight = m_upHeight;
		m_columnCount = 3;
		m_moveMaterial = DownMoveMaterials[m_bossLevel - 1];
		m_direction = FireBossDashDirection.DOWN;
		m_isWaitingToMove = true;
		m_boxColliderSize = m_vertColliderSize;
	}

	private void OnMoveStart() {
		if (!m_isWaitingToMove) {
			OnIdle();
		} else {
			m_spriteRenderer.Texture = m_moveMaterial;
			m_spriteRenderer.LeftPixelX = 0;
			m_spriteRenderer.BottomPixelY = m_pixelHeight;
			m_spriteRenderer.PixelWidth = m_pixelWidth;
			m_spriteRenderer.PixelHeight = m_pixelHeight;
			m_animator.numberOfColumns = m_columnCount;
			m_animator.totalFrames = 3;
			m_animator.messageOnEnd = ComponentMessages.NONE;
			// Every renderer and animator field is assigned before both are re-initialised, and
			// Play is called only after that.
			m_spriteRenderer.InitRenderer();
			m_animator.InitAnimator();
			
			m_animator.Play(2, WrapMode.Loop, 12, 0, false, false);
			
			if(m_boxCollider != null) {
				m_boxCollider.size = m_boxColliderSize;
			}
			m_isWaitingToMove = false;

			// OffsetPosition reads m_direction as set by the dash handler. The direction stays set
			// until OnIdle, so ResetPosition can undo the same shift.
			OffsetPosition();
		}
	}
	
	private void OnMoveEnd() {
		// messageOnEnd is set before the one-shot play, so when it finishes the animator raises
		// AGENT_IDLE and OnIdle runs.
		m_animator.messageOnEnd = ComponentMessages.AGENT_IDLE;
		m_animator.Play(1, WrapMode.Once, 12, 2, false, false);
	}

	private void OnIdle() {
		m_spriteRenderer.Texture = IdleMaterials[m_bossLevel - 1];
		if (Layer == FireBossSpriteLayer.MAIN) {
			m_spriteRenderer.LeftPixelX = 0;
			m_spriteRenderer.BottomPixelY = m_idleHeight;
			m_spriteRenderer.PixelWidth = m_idleWidth;
			m_spriteRenderer.PixelHeight = m_idleHeight;
		} else {
			m_spriteRenderer.LeftPixelX = 0;
			m_spriteRenderer.BottomPixelY = 0;
			m_spriteRenderer.PixelWidth = 0;
			m_spriteRenderer.PixelHeight = 0;
		}
		if (Layer == FireBossSpriteLayer.MAIN) {
			m_animator.numberOfColumns = 2;
			m_animator.totalFrames = 4;
			m_animator.messageOnEnd = ComponentMessages.NONE;
		} else {
			m_animator.numberOfColumns = 1;
			m_animator.totalFrames = 0;
			m_animator.messageOnEnd = ComponentMessages.NONE;
		}
		m_spriteRenderer.InitRenderer();
		m_animator.InitAnimator();
		if (Layer == FireBossSpriteLayer.MAIN) {
			m_animator.Play(4, WrapMode.Loop, 12, 0, false, false);
		}

		if(m_boxCollider != null) {
			m_boxCollider.size = m_idleColliderSize;
		}

		// ResetPosition must run before m_direction is cleared because it reads the direction to
		// undo the dash shift. An idle that arrives with direction NONE leaves the position
		// unchanged.
		ResetPosition();
		m_direction = FireBossDashDirection.NONE;
	}

	private void OffsetPosition() {
		if (Layer != FireBossSpriteLayer.MAIN) {
			return;
		}
		
		switch(m_direction) {
			case FireBossDashDirection.LEFT:
				transform.localPosition += m_sideOffset;
				break;

			// RIGHT shifts opposite to LEFT. UP has no case, so upward dashes never move the
			// transform.
			case FireBossDashDirection.RIGHT:
				transform.localPosition -= m_sideOffset;
				break;

			case FireBossDashDirection.DOWN:
				transform.localPosition += m_downOffset;
				break;
		}
	}

	private void ResetPosition() {
		if (Layer != FireBossSpriteLayer.MAIN) {
			return;
		}
		
		switch(m_direction) {
			case FireBossDashDirection.LEFT:
				transform.localPosition -= m_sideOffset;
				break;
					
			case FireBossDashDirection.RIGHT:
				transform.localPosition += m_sideOffset;
				break;
			
			case FireBossDashDirection.DOWN:
				transform.localPosition -= m_downOffset;
				break;
		}
	}

	private void OnPhaseTwo() {
		m_bossLevel = 2;
		// The new level takes effect at once through an idle redraw, which also undoes any dash
		// shift still applied.
		OnIdle();
	}

	private void OnPhaseThree() {
		m_bossLevel = 3;
		OnIdle();
	}
}
