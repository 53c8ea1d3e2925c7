/*
 * Adds nothing to BaseGUIPopup; all its behavior comes from the base class.
 */
using UnityEngine;

public class RateUsPopup : BaseGUIPopup
{
}
