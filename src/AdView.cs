/*
 * Serializable record of one ad view: its placement string and view timestamp.
 */
using UnityEngine;
using System;

[Serializable]
public struct AdView
{
	[SerializeField]
	public string Placement;
	[SerializeField]
	public DateTime ViewTimestamp;
	
}
