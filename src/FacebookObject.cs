/*
 * Empty component deriving from ExMonoBehaviour; it adds no fields or behavior.
 */
using UnityEngine;

public class FacebookObject : ExMonoBehaviour
{
 

}
