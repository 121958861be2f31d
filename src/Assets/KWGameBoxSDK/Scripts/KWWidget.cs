/*
 * Base GUI widget for Unity's immediate-mode GUI that keeps three textures, local position,
 * rotation and scale, and the world values derived from them. Setting a local property applies the
 * change to the world values and then recomputes m_worldRect from the world position, anchor,
 * texture size and world scale. A container pushes its own transform down through ContainerMove,
 * ContainerScale and ContainerRotate. Draw uses the same world values to pick and place one
 * texture, and TouchPointInRect undoes the world rotation before testing a point against the touch
 * area.
 */
using UnityEngine;

public class KWWidget 
{
	public delegate void WidgetActionDelegate(KWWidget widget);

    public WidgetActionDelegate action;
    public KWWidgetContainer container;
    
    /// <summary>
    /// Takes the touch area from the normal image, or else the touch image, which is the same image
    /// Init uses for the size, so both touch margins come out as zero.
    /// </summary>
    protected KWWidget(Texture normalImage, Texture touchImage, Texture disableImage)
    {
        Vector2 touchSize = Vector2.zero;
        if (normalImage != null)
        {
            touchSize = new Vector2(normalImage.width, normalImage.height);
        }
        else if (touchImage != null)
        {
            touchSize = new Vector2(touchImage.width, touchImage.height);
        }
        Init(touchSize, normalImage, touchImage, disableImage);
    }
    /// <summary>
    /// With an explicit touch size, for example 120x60 and a 100x40 image, Init sets the touch
    /// margins to 10 on each side.
    /// </summary>
    protected KWWidget(Vector2 touchSize, Texture normalImage, Texture touchImage, Texture disableImage)
	{
		Init(touchSize, normalImage, touchImage, disableImage);
	}

	// world transform
	public Vector2 worldPosition { get { return m_worldPosition; } }
	public float worldScaleX { get { return m_worldScaleX; } }
	public float worldScaleY { get { return m_worldScaleY; } }

	//others
	public float alpha { 
		get { return m_alpha; } 
		set { m_alpha = Mathf.Clamp01(value); }
	}
	public bool touched { get { return m_touched; } }
	/// <summary>
	/// The setter does not write m_zOrder itself. AddWidget stores the value while reinserting the
	/// widget, and without a container the assignment leaves m_zOrder unchanged.
	/// </summary>
	public int zOrder {
		get { return m_zOrder; }
		set { 
			if (container != null)
			{
				container.RemoveWidget(this);
				container.AddWidget(this, value);
			}
		}
	}

	/// <summary>
	/// If neither image is set, m_localSize stays zero. The touch margins are half the difference
	/// between the touch size and the texture size, so a larger touch size enlarges the hit area
	/// equally on both sides.
	/// </summary>
	void Init(Vector2 touchSize, Texture normalImage, Texture touchImage, Texture disableImage)
	{
		m_normalImage = normalImage;
		m_touchImage = touchImage;
		m_disableImage = disableImage;
		
		enable = true;
		visible = true;
		multitouchable = false;
		m_zOrder = 0;
		
		if (normalImage != null)
		{
			m_localSize = new Vector2(normalImage.width, normalImage.height);
		}
		else if (touchImage != null)
		{
			m_localSize = new Vector2(touchImage.width, touchImage.height);
		}
		
		// touch enlarge
		m_worldRect.width = m_localSize.x;
		m_worldRect.height = m_localSize.y;
		m_touchEnlargeX = (touchSize.x - m_localSize.x) / 2f;
		m_touchEnlargeY = (touchSize.y - m_localSize.y) / 2f;
		
		m_localScaleX = 1f;
		m_localScaleY = 1f;
		m_worldScaleX = 1f;
		m_worldScaleY = 1f;
		
		m_alpha = 1f;
	}

	/// <summary>
	/// Draws one texture, chosen in this priority: disabled, then touched, then normal. It does not
	/// fall back to the normal image when the chosen state has no texture. The GUI color and
	/// rotation are restored afterward so widgets drawn later are not tinted or rotated.
	/// </summary>
	public virtual void Draw()
	{
		if (!visible)
		{
			return;
		}

		Color guiColor = GUI.color;
		GUI.color = new Color(1.0f, 1.0f, 1.0f, m_alpha);
		
		if (m_worldRotation != 0)
		{
			GUIUtility.RotateAroundPivot(m_worldRotation, m_worldPosition);
		}
		
		if (!enable)
		{
			if (m_disableImage != null)
			{
				GUI.DrawTexture(m_worldRect, m_disableImage);
			}
		}
		else if (m_touched)
		{
			if (m_touchImage != null)
			{
				GUI.DrawTexture(m_worldRect, m_touchImage);
			}
		}
		else if (m_normalImage != null)
		{
			GUI.DrawTexture(m_worldRect, m_normalImage);
		}

		// Applying the inverse rotation returns the GUI matrix to its previous state; without it
		// the rotation would build up across widgets.
		if (m_worldRotation != 0)
		{
			GUIUtility.RotateAroundPivot(-m_worldRotation, m_worldPosition);
		}
		
		GUI.color = guiColor;
	}

	/// <summary>
	/// The argument says whether a widget above has already taken the touch, and the return value
	/// says whether this widget took it. The base class never takes a touch.
	/// </summary>
	public virtual bool Update(bool widgetTouched)
	{
		return false;
	}

	/// <summary>
	/// The local delta is multiplied by the parent scale, worked out as world scale divided by
	/// local scale, and then rotated by the world rotation. For example, with world scale 2 and
	/// local scale 1, a local move of (10,0) becomes (20,0), and at 90 degrees that becomes (0,20).
	/// </summary>
	public virtual Vector2 localPosition 
	{
		get { return m_localPosition; }
		set
		{
			float deltaScaleX = m_worldScaleX / m_localScaleX;
			float deltaScaleY = m_worldScaleY / m_localScaleY;
			
			Vector2 delta = value - m_localPosition;
			m_localPosition = value;
			delta.x *= deltaScaleX;
			delta.y *= deltaScaleY;
			
			if (Mathf.Abs(m_worldRotation) > 0.001f)
			{
				float deltaLength = delta.magnitude;
				float angleInRadians = Mathf.Atan2(delta.y, delta.x);
				angleInRadians += m_worldRotation * Mathf.Deg2Rad;
				delta.x = deltaLength * Mathf.Cos(angleInRadians);
				delta.y = deltaLength * Mathf.Sin(angleInRadians);
			}
			
			m_worldPosition += delta;
			// The anchor shifts the rectangle by a fraction of the scaled size. With anchor 0.5,
			// width 100, scale 2 and world x 300, the rectangle's x is 200.
			m_worldRect.x = m_worldPosition.x - m_anchor.x * m_localSize.x * m_worldScaleX;
			m_worldRect.y = m_worldPosition.y - m_anchor.y * m_localSize.y * m_worldScaleY;
		}
	}
	
	public virtual float localRotation
	{
		get { return m_localRotation; }
		set 
		{
			// Only the difference is added, so any rotation that came from the container stays in
			// m_worldRotation.
			float delta = value - m_localRotation;
			m_localRotation = value;
			m_worldRotation += delta;
		}
	}
	
	public virtual float localScaleX 
	{
		get { return m_localScaleX; }
		set
		{
			// World scale changes by the ratio of new to old local scale. For example, world 2
			// with local 1, then setting 3, gives world 6. Only the width is recomputed here.
			m_worldScaleX *= value / m_localScaleX;
			m_localScaleX = value;
			m_worldRect.width = m_localSize.x * m_worldScaleX;
		}
	}
	
	public virtual float localScaleY 
	{
		get { return m_localScaleY; }
		set
		{
			m_worldScaleY *= value / m_localScaleY;
			m_localScaleY = value;
			m_worldRect.height = m_localSize.y * m_worldScaleY;
		}
	}
	
	/// <summary>
	/// Called by a container with the widget's new world position. The rectangle is recomputed with
	/// the current anchor and world scale.
	/// </summary>
	public virtual void ContainerMove(Vector2 worldPosition)
	{
		m_worldPosition = worldPosition;
		m_worldRect.x = m_worldPosition.x - m_anchor.x * m_localSize.x * m_worldScaleX;
		m_worldRect.y = m_worldPosition.y - m_anchor.y * m_localSize.y * m_worldScaleY;
	}
	
	public virtual void ContainerRotate(float angle)
	{
		m_worldRotation += angle;
	}
	
	/// <summary>
	/// scaleX and scaleY are the container's world scale, so the widget's world scale is the
	/// container's multiplied by its own local scale.
	/// </summary>
	public virtual void ContainerScale(float scaleX, float scaleY, Vector2 worldPosition)
	{
		m_worldScaleX = scaleX * m_localScaleX;
		m_worldScaleY = scaleY * m_localScaleY;
		m_worldPosition = worldPosition;
		m_worldRect.width = m_localSize.x * m_worldScaleX;
		m_worldRect.height = m_localSize.y * m_worldScaleY;
		m_worldRect.x = m_worldPosition.x - m_anchor.x * m_localSize.x * m_worldScaleX;
		m_worldRect.y = m_worldPosition.y - m_anchor.y * m_localSize.y * m_worldScaleY;
	}
	
	/// <summary>
	/// The anchor is a fraction of the texture size. Because GUI y grows downward, (0,0) places the
	/// world position at the top-left corner and (1,1) at the bottom-right.
	/// </summary>
	public void SetAnchorInRatio(Vector2 anchor)
	{
		m_anchor = anchor;
		m_worldRect.x = m_worldPosition.x - m_anchor.x * m_localSize.x * m_worldScaleX;
		m_worldRect.y = m_worldPosition.y - m_anchor.y * m_localSize.y * m_worldScaleY;		
	}
	
	public void MakeCenterAsAnchor()
	{
		m_anchor = new Vector2(0.5f, 0.5f);
		m_worldRect.x = m_worldPosition.x - m_anchor.x * m_localSize.x * m_worldScaleX;
		m_worldRect.y = m_worldPosition.y - m_anchor.y * m_localSize.y * m_worldScaleY;
	}

	/// <summary>
	/// Rotates the point by the negative world rotation around the world position, which undoes the
	/// rotation Draw applied. It then tests the point against m_worldRect grown by the touch
	/// margins times the world scale. For example, a rectangle of (200,100,100,40) with margins of
	/// 10 at scale 1 is tested as (190,90,120,60).
	/// </summary>
	public bool TouchPointInRect(Vector2 point)
	{
		Vector2 delta = point - m_worldPosition;
		float deltaLength = delta.magnitude;
		float angleInRadians = Mathf.Atan2(delta.y, delta.x);
		angleInRadians -= Mathf.Deg2Rad * m_worldRotation;
		delta.x = deltaLength * Mathf.Cos(angleInRadians);
		delta.y = deltaLength * Mathf.Sin(angleInRadians);
		Vector2 touchPoint = m_worldPosition + delta;
		Rect rect = new Rect(m_worldRect.x - m_touchEnlargeX * m_worldScaleX, m_worldRect.y - m_touchEnlargeY * m_worldScaleY, 
		                     m_worldRect.width + 2 * m_touchEnlargeX * m_worldScaleX, m_worldRect.height + 2 * m_touchEnlargeY * m_worldScaleY);
		return rect.Contains(touchPoint);
	}

	protected Texture m_normalImage;
	protected Texture m_touchImage;
	protected Texture m_disableImage;

	/// <summary>
	/// Unscaled texture size, used for every rectangle and anchor calculation.
	/// </summary>
	protected Vector2 m_localSize;
	protected Rect m_worldRect;
	private float m_touchEnlargeX;
	private float m_touchEnlargeY;

	protected Vector2 m_localPosition;
	protected Vector2 m_worldPosition;
	protected float m_localRotation;
	protected float m_worldRotation;
	protected float m_localScaleX;
	protected float m_localScaleY;
	protected float m_worldScaleX;
	protected float m_worldScaleY;
	
	protected float m_alpha;

	public bool enable;
	public bool visible;
	public bool multitouchable;

	protected bool m_touched;
	
	/// <summary>
	/// Public so that AddWidget can store the order directly without running the zOrder setter,
	/// which would remove and re-add the widget again.
	/// </summary>
	public int m_zOrder;
	protected Vector2 m_anchor;
}
