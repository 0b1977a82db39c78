/*
 * Defines a serializable record of physics callbacks and keeps a list of them on a component, so
 * collision and trigger events can be inspected in the editor.
 */
using System.Collections.Generic;

using UnityEngine;

public class PhysicsEventTracker : MonoBehaviour
{
  public List<PhysicsEvent> eventList;

  public enum PhysicsEventType
  {
    Unknown,
    OnCollisionEnter,
    OnCollisionStay,
    OnCollisionExit,
    OnTriggerEnter,
    OnTriggerStay,
    OnTriggerExit,
  }

  [System.Serializable]
  public class PhysicsEvent
  {
    public string s; // Needed for quick inspection of list
    public PhysicsEventType type;
    public GameObject collision;
    public GameObject collider;
    public int fixedUpdate;
    public int frame;

    /// <summary>
    /// Collision variant: fills only collision and leaves collider null. The label reads e.g.
    /// "[120] #240 OnCollisionEnter (Wall)": frame, fixed-update counter, event type and the other
    /// object's name.
    /// </summary>
    public PhysicsEvent(PhysicsEventType type, Collision c, int fixedUpdate)
    {
      this.type = type;
      this.collision = c.gameObject;
      this.fixedUpdate = fixedUpdate;
      this.frame = Time.frameCount;

      this.s = string.Format("[{0}] #{1} {2} ({3})", this.frame, this.fixedUpdate, this.type, this.collision.name);
    }

    /// <summary>
    /// Trigger variant: fills collider and leaves collision null.
    /// </summary>
    public PhysicsEvent(PhysicsEventType type, Collider c, int fixedUpdate)
    {
      this.type = type;
      this.collider = c.gameObject;
      this.fixedUpdate = fixedUpdate;
      this.frame = Time.frameCount;

      this.s = string.Format("[{0}] #{1} {2} ({3})", this.frame, this.fixedUpdate, this.type, this.collider.name);
    }
  }
}
