/*
 * Empty component; Start has no body, so it does nothing.
 */
using UnityEngine;

public class RoutTargetItem : MonoBehaviour 
{

	void Start () 
    {
	}	
}
