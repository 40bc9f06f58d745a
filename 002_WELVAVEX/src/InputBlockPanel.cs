/*
 * Declares a panel that adds nothing beyond BasePanel's own behaviour.
 */
using UnityEngine;

public class InputBlockPanel : BasePanel 
{
}
