/*
 * ScriptableObject asset exposing one isEnable flag, which defaults to true.
 */
using UnityEngine;


public class FbAnalyticsSC : ScriptableObject
{
	[SerializeField] public bool  isEnable   = true;
}
