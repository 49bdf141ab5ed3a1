/*
 * ScriptableObject asset whose sole field, isEnable, is true unless changed.
 */
using UnityEngine;


public class FbMessageSC : ScriptableObject
{
	[SerializeField] public bool isEnable   = true;
}
