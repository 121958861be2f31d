/*
 * A widget that holds child widgets in a list sorted by ascending z order. It draws them front to
 * back in list order, so higher z values appear on top, and updates them in reverse so the topmost
 * child sees a touch first. When the container's position, scale or rotation changes, it places
 * each child at its own world position plus the child's local position times its world scale, and
 * passes the result down through ContainerMove, ContainerScale or ContainerRotate. Nested
 * containers repeat this for their own children.
 */
using UnityEngine;
using System.Collections;

public class KWWidgetContainer : KWWidget
{
	/// <summary>
	/// A zero size with no images gives the container an empty rectangle of its own. It only draws
	/// its children.
	/// </summary>
	public KWWidgetContainer() 
        : base(Vector2.zero, null, null, null)
	{
		widgetList = new ArrayList();
	}
	
	public override void Draw()
	{
		if (!visible)
		{
			return;
		}

		for (int i = 0; i < widgetList.Count; i++) 
		{
			KWWidget widget = (KWWidget)widgetList[i];
			if (widget.visible) 
			{
				widget.Draw();
			}
		} 
	}
	
	/// <summary>
	/// Once any child reports a touch, widgetTouched is true for every child visited after it,
	/// which are the children below it in z. The result is the incoming flag ORed with every
	/// child's result.
	/// </summary>
	public override bool Update(bool widgetTouched)
	{
		bool widgetTouchedThis;
		bool widgetTouchedTotal = false;

		for (int i = widgetList.Count - 1; i >= 0; i--) 
		{
			KWWidget widget = (KWWidget)widgetList[i];
			if (widget.visible)
			{
				widgetTouchedThis = widget.Update(widgetTouched);
				widgetTouched = widgetTouched || widgetTouchedThis;
				widgetTouchedTotal = widgetTouchedTotal || widgetTouchedThis;
			}
		}
		
		return widgetTouched;
	}

	/// <summary>
	/// Inserts before the first widget with a greater z, so widgets with equal z keep the order
	/// they were added in. For example, with orders [0,1,1,3], adding order 1 inserts at index 3.
	/// The child is then moved and scaled to match the container.
	/// </summary>
	public virtual void AddWidget(KWWidget widget, int zOrder)
	{
		int i = 0;
		for (; i < widgetList.Count; i++)
		{
			KWWidget ww = (KWWidget)(widgetList[i]);
			if (ww.zOrder > zOrder)
			{
				break;
			}
		}

		widgetList.Insert(i, widget);
		
		widget.m_zOrder = zOrder;
		widget.container = this;
		
		Vector2 localPos = widget.localPosition;
		Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
		widget.ContainerMove(worldPos);
		widget.ContainerScale(m_worldScaleX, m_worldScaleY, worldPos);
	}
	
	/// <summary>
	/// Remove matches by reference and does nothing if the widget is not in the list. The zOrder
	/// setter depends on remove followed by add to re-sort the list.
	/// </summary>
	public virtual void RemoveWidget(KWWidget widget)
	{
		widgetList.Remove(widget);
		widget.ContainerMove(-m_worldPosition);
	}

	/// <summary>
	/// As in the base class, the delta is scaled by the parent scale, but here it is not rotated.
	/// Each child is then placed at the new world position plus its local position times the world
	/// scale.
	/// </summary>
	public override Vector2 localPosition 
	{ 
		get{return m_localPosition;}
		set
		{
			float deltaScaleX = m_worldScaleX / m_localScaleX;
			float deltaScaleY = m_worldScaleY / m_localScaleY;
			
			Vector2 delta = value - m_localPosition;
			m_localPosition = value;
			delta.x *= deltaScaleX;
			delta.y *= deltaScaleY;
			
			m_worldPosition += delta;
			
			for (int i = 0; i < widgetList.Count; i++)
			{
				KWWidget widget = (KWWidget)widgetList[i];
				
				Vector2 localPos = widget.localPosition;
				Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
				widget.ContainerMove(worldPos);
			}
		}
	}
	
	/// <summary>
	/// Children are rescaled around the container's world position, so their offsets stretch too.
	/// For example, with the container at (100,100), scale changing from 1 to 2 and a child at
	/// local (10,0), the child moves to world (120,100).
	/// </summary>
	public override float localScaleX 
	{
		get { return m_localScaleX; }
		set
		{
			m_worldScaleX *= value / m_localScaleX;
			m_localScaleX = value;
			
			for (int i = 0; i < widgetList.Count; i++)
			{
				KWWidget widget = (KWWidget)widgetList[i];
				
				Vector2 localPos = widget.localPosition;
				Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
				widget.ContainerScale(m_worldScaleX, m_worldScaleY, worldPos);
			}
		}
	}
	
	public override float localScaleY 
	{
		get { return m_localScaleY; }
		set
		{
			m_worldScaleY *= value / m_localScaleY;
			m_localScaleY = value;
			
			for (int i = 0; i < widgetList.Count; i++)
			{
				KWWidget widget = (KWWidget)widgetList[i];
				
				Vector2 localPos = widget.localPosition;
				Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
				widget.ContainerScale(m_worldScaleX, m_worldScaleY, worldPos);
			}
		}
	}

	/// <summary>
	/// Each child gets the same rotation delta added to its world rotation; their positions are not
	/// rotated around the container.
	/// </summary>
	public override float localRotation
	{
		get { return m_localRotation; }
		set 
		{
			float delta = value - m_localRotation;
			m_localRotation = value;
			m_worldRotation += delta;
			
			for (int i = 0; i < widgetList.Count; i++)
			{
				KWWidget widget = (KWWidget)widgetList[i];
				widget.ContainerRotate(delta);
			}
		}
	}

	/// <summary>
	/// Runs when this container is itself a child, and carries the parent's move down to its own
	/// children.
	/// </summary>
	public override void ContainerMove(Vector2 worldPosition)
	{
		m_worldPosition = worldPosition;
		
		for (int i = 0; i < widgetList.Count; i++)
		{
			KWWidget widget = (KWWidget)widgetList[i];

			Vector2 localPos = widget.localPosition;
			Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
			widget.ContainerMove(worldPos);
		}
	}
	
	public override void ContainerScale(float scaleX, float scaleY, Vector2 worldPosition)
	{
		m_worldScaleX = scaleX * m_localScaleX;
		m_worldScaleY = scaleY * m_localScaleY;
		m_worldPosition = worldPosition;
		
		for (int i = 0; i < widgetList.Count; i++)
		{
			KWWidget widget = (KWWidget)widgetList[i];
		
			Vector2 localPos = widget.localPosition;
			Vector2 worldPos = new Vector2(m_worldPosition.x + localPos.x * m_worldScaleX, m_worldPosition.y + localPos.y * m_worldScaleY);
			widget.ContainerScale(m_worldScaleX, m_worldScaleY, worldPos);
		}
	}

	/// <summary>
	/// An ArrayList of KWWidget kept in ascending z order by AddWidget. Entries are cast back to
	/// KWWidget when read.
	/// </summary>
	protected ArrayList widgetList;
}
