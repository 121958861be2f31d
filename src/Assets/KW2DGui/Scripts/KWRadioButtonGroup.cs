/*
 * Makes checking one radio button uncheck the others. AddWidget accepts only exact KWRadioButton
 * instances and links each one back to this group.
 */
using UnityEngine;

public class KWRadioButtonGroup : KWWidgetContainer
{
	public KWRadioButtonGroup () : base () {}
	
	public override void AddWidget (KWWidget widget, int zOrder)
	{
		// Subclasses are dropped too, which keeps the casts in RadioButtonTouched valid.
		if (widget.GetType() != typeof(KWRadioButton)) return;
		KWRadioButton radioButton = (KWRadioButton) widget;
		
		radioButton.rbGroup = this;
		base.AddWidget (widget, zOrder);
	}
	
	public void RadioButtonTouched (KWRadioButton radioButton)
	{
		for (int i = 0; i < widgetList.Count; i++) {
			KWRadioButton rb = (KWRadioButton) widgetList[i];
			if (rb != radioButton) rb.Uncheck();
		}
	}
}
