/*
 * Routes animation-clip events to a configurable component. An event calling Trigger with an index
 * looks up that entry and sends its message, passing this GameObject as the argument.
 */
using UnityEngine;

// This is legacy BASE of AnimEvents for Unity's Animation Component
// I have routinely some sort of Animations for gameplay, but I tried to keep it simple

// Trigger it by: void Trigger (int index) on Animation's Clip controls

public class AnimEvents : MonoBehaviour {
    public AnimEvent[] animEvents;
	
    void Trigger(int index) {
        var animEvent = animEvents[index];
        // An entry with no target sends the message to this component instead. The index must lie
        // within animEvents.
        var target = animEvent.target != null ? animEvent.target : this;
        target.SendMessage(animEvent.message, gameObject, animEvent.options);
    }

    [System.Serializable]
    public class AnimEvent {
        public MonoBehaviour target;
        public string message;
        public SendMessageOptions options;
    }
}
