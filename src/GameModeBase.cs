/*
 * Common base for game modes: the current state and pause flag are readable by anyone but settable
 * only by subclasses.
 */
using UnityEngine;

public abstract class GameModeBase : MonoBehaviour
{
	public GameModeState CurrentState { get; protected set; }
	public bool Paused { get; protected set; }
}
