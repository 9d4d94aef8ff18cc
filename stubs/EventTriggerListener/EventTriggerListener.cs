// Stand-in for the "EventTriggerListener" script (a third-party helper the game's Unity project held, not in src):
// a component that hands the pointer click it receives from the event system to its onClick delegate.
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : MonoBehaviour, IPointerClickHandler
{
	public delegate void VoidDelegate( GameObject go );

	public VoidDelegate onClick;

	// The listener on go, added when it has none.
	public static EventTriggerListener Get( GameObject go )
	{
		var listener = go.GetComponent<EventTriggerListener>();
		if( listener == null )
			listener = go.AddComponent<EventTriggerListener>();
		return listener;
	}

	public void OnPointerClick( PointerEventData eventData )
	{
		if( onClick != null )
			onClick( gameObject );
	}
}
