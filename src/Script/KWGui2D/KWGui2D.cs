/*
 * Keeps a widget tree plus a separate list of popup panels. Each frame it turns device input into
 * a static touch array with a top-left screen origin, then passes a touched flag through the
 * widgets. On phones the array copies Input.touches with y flipped. On desktop the left mouse
 * button becomes one synthetic touch with Began, Moved and Ended phases. Only the topmost visible
 * popup gets Update, so normal widgets get no input while a popup shows. Draw paints normal
 * widgets first and then popups over them in ascending zOrder.
 */
using UnityEngine;
using System.Collections;

/// contains all the widgets
public class KWGui2D : KWWidgetContainer
{
	/// <summary>
	/// Holds every widget that is not exactly a KWPopupPanel; AddWidget and RemoveWidget forward
	/// those here.
	/// </summary>
	private KWWidgetContainer widgets;
	/// <summary>
	/// Kept sorted by ascending zOrder, so the last visible panel is drawn on top and is the one
	/// Update picks.
	/// </summary>
	private ArrayList popupPanelList;
	private bool widgetTouched;
	
	public KWGui2D():base()
	{
		widgets = new KWWidgetContainer();
		this.popupPanelList = new ArrayList();
		widgetTouched = false;
	}
	
	/// <summary>
	/// Static so other code can read this frame's input through touchCount and touches; each Update
	/// rebuilds both.
	/// </summary>
	private static int m_touchCount;
	private static KWTouch[] m_touches;
	
	private Vector2 lastMousePosition;
	private float lastMouseTime;
	// this variable indicates mouse is pressed
	// if PC TouchPhase.Ended would be sent in the next subsequent frame
	private bool mousePressed;
	
	public static int touchCount{get {return m_touchCount;}}
	public static KWTouch[] touches{get {return m_touches;}}
	
	/// Draw the widgets
	public override void Draw()
	{
		if (!this.visible) return;
		this.widgets.Draw();
		
		for(int i = 0; i < popupPanelList.Count; ++i)
		{
			KWWidget wid = (KWWidget)(popupPanelList[i]);
			wid.Draw();
		}
	}
	
	
	/// Update
	public void Update()
	{
		// update TouchParams
		if(Application.platform == RuntimePlatform.Android 
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_touchCount = Input.touchCount;
			if(m_touchCount > 0)
			{
				m_touches = new KWTouch[m_touchCount];
				for(int i = 0; i < m_touchCount; ++i)
				{
					m_touches[i] = new KWTouch();
					m_touches[i].phase = Input.touches[i].phase;
					m_touches[i].fingerId = Input.touches[i].fingerId;
					// Unity's touch origin is bottom-left. Subtracting y from Screen.height flips
					// it: y 100 on a 1080-high screen becomes 980. The delta's y is negated to
					// match.
					m_touches[i].position = new Vector2(
						Input.touches[i].position.x, Screen.height - Input.touches[i].position.y);
					m_touches[i].deltaPosition = new Vector2(
						Input.touches[i].deltaPosition.x, -Input.touches[i].deltaPosition.y);
					m_touches[i].deltaTime = Input.touches[i].deltaTime;
				}
			}
			else m_touches = null;
		}
		// desktop platform
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				m_touchCount = 1;
				m_touches = new KWTouch[1];
				m_touches[0] = new KWTouch();
				m_touches[0].phase = TouchPhase.Began;
				m_touches[0].fingerId = 1;
				// based on left-top corner
				m_touches[0].position = new Vector2(
					Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				lastMousePosition = m_touches[0].position;	// initialize mouse pos
				mousePressed = true;
				// mouse time
				lastMouseTime = Time.time;
			}
			else if(mousePressed && Input.GetMouseButtonUp(0))
			{
				m_touchCount = 1;
				m_touches = new KWTouch[1];
				m_touches[0] = new KWTouch();
				m_touches[0].phase = TouchPhase.Ended;
				m_touches[0].fingerId = 1;
				// based on left-top corner
				m_touches[0].position = new Vector2(
					Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				m_touches[0].deltaPosition = m_touches[0].position - lastMousePosition;
				// Spans from the last Moved frame, or from the press if there was none, since only
				// Began and Moved refresh lastMouseTime.
				m_touches[0].deltaTime = Time.time - lastMouseTime;
				lastMousePosition = m_touches[0].position;
				mousePressed = false;
			}
			else if(mousePressed && Input.GetMouseButton(0))
			{
				m_touchCount = 1;
				m_touches = new KWTouch[1];
				m_touches[0] = new KWTouch();
				m_touches[0].phase = TouchPhase.Moved;
				m_touches[0].fingerId = 1;
				// based on left-top corner
				m_touches[0].position = new Vector2(
					Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				m_touches[0].deltaPosition = m_touches[0].position - lastMousePosition;
				m_touches[0].deltaTime = Time.time - lastMouseTime;
				lastMousePosition = m_touches[0].position;
				lastMouseTime = Time.time;
			}
			else if(mousePressed)
			{
				// Still marked pressed, but this frame shows neither a release nor a held button:
				// a synthetic Ended at the last known position, with zero delta, closes the touch.
				m_touchCount = 1;
				m_touches = new KWTouch[1];
				m_touches[0] = new KWTouch();
				m_touches[0].phase = TouchPhase.Ended;
				m_touches[0].fingerId = 1;
				// based on left-top corner
				m_touches[0].position = lastMousePosition;
				m_touches[0].deltaPosition = Vector2.zero;
				m_touches[0].deltaTime = 0;
				mousePressed = false;
			}
			else
			{
				m_touches = null;
				m_touchCount = 0;
			}
		}
	
	
		// update
		bool updatePopup = false;
		widgetTouched = false;
		// Walks from the end because the list is in ascending zOrder, so the first visible panel
		// found is the topmost.
		for(int i = popupPanelList.Count - 1; i >= 0 ; --i)
		{
			KWWidget wid = (KWWidget)(popupPanelList[i]);
			if(wid.visible)
			{	
				widgetTouched = wid.Update(widgetTouched);
				updatePopup = true;
				break;	// just one popup
			}
		}
		if(!updatePopup)
		{
			widgetTouched = this.widgets.Update(widgetTouched);
		}
	}
	
	
	/// override of KWWidgetContainer.AddWidget
	public override void AddWidget(KWWidget widget, int zOrder)
	{
		// Exact type match: a subclass of KWPopupPanel goes to the normal widget container
		// instead.
		if (widget.GetType() == typeof(KWPopupPanel))
		{
			int i = 0;
			for (; i < popupPanelList.Count; ++i)
			{
				KWWidget wid = (KWWidget)(popupPanelList[i]);
				// Stops at the first higher zOrder, so equal zOrders keep insertion order;
				// existing 1,3 plus a new 2 gives 1,2,3.
				if (wid.zOrder > zOrder)
					break;
			}
			popupPanelList.Insert(i, widget);
			// Set here directly because popups bypass the inner container's AddWidget.
			widget.m_zOrder = zOrder;
			widget.container = this;
		}
		else
		{
			widgets.AddWidget(widget, zOrder);
		}
	}
	
	
	/// override of KWWidgetContainer.RemoveWidget
	public override void RemoveWidget(KWWidget widget)
	{
		if (widget.GetType() == typeof(KWPopupPanel))
		{
			popupPanelList.Remove(widget);
		}
		else
		{
			widgets.RemoveWidget(widget);
		}
	}
}
