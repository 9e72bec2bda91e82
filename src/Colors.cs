/*
 * Holds one shared constant: opaque black.
 */
using UnityEngine;

public static class Colors
{
	public static readonly Color Black = new Color(0f, 0f, 0f, 1f);
}
