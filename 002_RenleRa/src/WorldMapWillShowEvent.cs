/*
 * Payload-free GameEvent subclass, told apart from other events only by its type.
 */
using UnityEngine;

public class WorldMapWillShowEvent : GameEvent {}
