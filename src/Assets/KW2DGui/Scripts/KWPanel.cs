/*
 * A container that adds nothing to KWWidgetContainer except a public parameterless constructor.
 */
using UnityEngine;

public class KWPanel : KWWidgetContainer {
	
	public KWPanel () {}
}
