/*
 * Subclasses Unity's ToggleGroup and adds no members of its own.
 */
using UnityEngine;

public class UIToggleGroup : UnityEngine.UI.ToggleGroup
{
	
}
