/*
 * Payload-free marker event; MapShipViewRangeController replays its popup on it.
 */
using UnityEngine;

public class WorldMapDidShowEvent : GameEvent {}
