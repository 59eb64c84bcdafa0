/*
 * Tag-name constants compared against collider tags in the player code.
 */
using Game.GameEvent;
using UnityEngine;

public static class TheVariable
{
    public const string TAG_BALL = "Ball";
    public const string TAG_PLAYER = "Player";
    public const string TAG_HUMAN = "Human";
}
