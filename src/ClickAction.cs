/*
 * Holds three inspector-set strings, an action, a node and a sound, for other code to read.
 */
using UnityEngine;
using System;

class ClickAction : MonoBehaviour {
	public string Action;
	public string Node;
	public string Sound;
}
