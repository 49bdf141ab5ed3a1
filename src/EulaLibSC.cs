/*
 * ScriptableObject asset carrying only an isEnable switch that starts true.
 */
using UnityEngine;


public class EulaLibSC : ScriptableObject
{
	[SerializeField] public bool isEnable = true;
}
