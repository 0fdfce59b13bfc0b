/*
 * Declares a player subtype that adds no members of its own.
 */
using Rewired;
using UnityEngine;

public class CaptainMcCallery : Player
{
}
