/*
 * Sets up the SpriteRenderer on the same object with a material built from the
 * "Mobile/Transparent/Vertex Color" shader and an initial sprite. That sprite is either taken from
 * Sprites by StartingSprite or cut from Texture using the pixel rectangle.
 * ComponentPlaneSpriteAnimator reads these same fields to build its frames, and calling
 * InitRenderer again after the first time rebuilds the animator too.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class ComponentPlaneSpriteRenderer : ComponentBase {
	public Texture2D Texture;
	public Sprite[] Sprites;
	public int LeftPixelX;
	public int BottomPixelY;
	public int PixelWidth;
	public int PixelHeight;
	public bool UseTextureSize;
	public int StartingSprite = -1;
	public Vector3 offset = new Vector3();
	
	private SpriteRenderer m_spriteRenderer;
	private bool m_bInit;
	
	public bool IsInit
	{
		get
		{
			return m_bInit;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (!m_bInit)
		{
			InitRenderer();
		}
	}
	
	public void OnEnable()
	{
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	// Use this for initialization
	public override void Init () {
		Family = ComponentFamily.POST_RENDERING;
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public void InitRenderer()
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		var material = new Material(Shader.Find("Mobile/Transparent/Vertex Color"));
		material.color = new Color(0.5f,0.5f,0.5f);			// procedure to add alpha blend
		m_spriteRenderer.material = material;
			
		// With no texture and no starting sprite the renderer shows nothing and m_bInit stays
		// false, so a later IsInit check will call this method again.
		if (Texture == null && StartingSprite == -1)
		{
			m_spriteRenderer.sprite = null;
			return;
		}
		
		// Uses the whole texture as the rectangle; setting BottomPixelY to the height makes the
		// Rect y below, height - BottomPixelY, come out as 0.
		if (UseTextureSize)
		{
			LeftPixelX = 0;
			BottomPixelY = Texture.height;
			PixelWidth = Texture.width;
			PixelHeight = Texture.height;
		}
		
		if (StartingSprite != -1)
		{
			m_spriteRenderer.sprite = Sprites[StartingSprite];
		}
		else
		{
			Sprite tmp = Sprite.Create(Texture,new Rect(LeftPixelX, Texture.height - BottomPixelY, PixelWidth, PixelHeight),new Vector2(0.5f,0.5f),3,0,SpriteMeshType.FullRect);
			m_spriteRenderer.sprite = tmp;
		}
		
		// The animator is rebuilt only when this is a repeat call, that is, when m_bInit was
		// already true.
		if (m_bInit && GetComponent<ComponentPlaneSpriteAnimator>() != null)
		{
			GetComponent<ComponentPlaneSpriteAnimator>().InitAnimator();
		}
		m_bInit = true;
	}
}
