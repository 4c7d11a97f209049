// Stand-in for the Unity engine (not Unity's code): the UnityEngine.EventSystems namespace the scripts import.
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
}
