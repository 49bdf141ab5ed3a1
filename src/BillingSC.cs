/*
 * ScriptableObject asset with a single isEnable flag, true by default.
 */
using UnityEngine;

public class BillingSC : ScriptableObject
{
	[SerializeField] public bool isEnable   = true;
}
