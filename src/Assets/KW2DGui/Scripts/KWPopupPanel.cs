/*
 * Adds no behaviour to KWWidgetContainer; only a public parameterless constructor is declared.
 */
using UnityEngine;

public class KWPopupPanel : KWWidgetContainer {

	public KWPopupPanel () {}
}
