/*
 * Event with no data, raised through EventManager once a present has spawned its item and called
 * its completion handler.
 */
using UnityEngine;

public class PresentOpenedEvent : GameEvent
{
}
