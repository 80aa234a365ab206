/*
 * Defines the game kinds as an enum; None, listed first, is its default value.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[System.Reflection.Obfuscation(Exclude = true)]
public enum GameType {
	None,
	Gumption,
	Imagination,
	Education,
	Bubbles
}
