/*
 * TeamController subtype with no members of its own, which NormalGame casts its team controller
 * to.
 */
using UnityEngine;

public class NormalGameTeamController : TeamController
{

}
