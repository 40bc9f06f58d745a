/*
 * Adds nothing to EFXLocator; the typed FindLocator overload casts to it.
 */
using UnityEngine;

public class LDEFXLocator : EFXLocator
{

}
