/*
 * Enumerates player phases: awaiting input, executing it, animating, dying, winning.
 */
using UnityEngine;

public enum PlayerState {
    WaitingForInput,
    ExecutingInput,
    Animating,
    Dying,
    Winning
}
