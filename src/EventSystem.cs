/*
 * Broadcasts EventData to every registered listener through one static multicast delegate, calling
 * them in registration order; sending with no listeners does nothing.
 */
using UnityEngine.Events;

public static class EventSystem
{
  private static UnityAction<EventData> _EventListeners;

  public static void RegisterListener( UnityAction<EventData> eventListener )
  {
    _EventListeners += eventListener;
  }

  public static void UnregisterListener( UnityAction<EventData> eventListener )
  {
    _EventListeners -= eventListener;
  }

  public static void SendEvent( EventData eventData )
  {
    if ( _EventListeners != null )
      _EventListeners( eventData );
  }
}
