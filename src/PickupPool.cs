/*
 * Owns every Pickup found under this object and lends them to locators. At Start each one is
 * cloned once and every pickup gets a Pooled component. FindPickupAndAttach marks a free pickup of
 * the requested type as in use and reparents it, and DetachPickupAndReturn restores it from the
 * pose stored on Pooled. _attachedPickups tracks what is lent, so counts and pause or resume reach
 * only those.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PickupPool : MyMonoBehaviour
{
    static PickupPool _instance;


    public static PickupPool instance
    {
        get
        {
            return _instance;
        }
    }


    private List<Pickup> _pickups;
    private List<Pickup> _attachedPickups;


    protected override void Awake()
    {
        base.Awake();
        // Other code reaches the pool through this static instance, so only the most recently
        // awakened pool is reachable.
        _instance = this;

        // Parks the pool far from the origin, so pickups resting under it stay out of the play
        // area.
        Vector3 p = this.transform.position;
        p.x = 2000f;
        p.y = 2000f;
        p.z = 2000f;
        this.transform.position = p;

        _attachedPickups = new List<Pickup>(4);
        GameStateManager.onGameStateTransition += OnGameStateTransition;
    }

    void OnDestroy()
    {
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
    }


    private void Start()
    {
        List<Pickup> pickups = GetComponentsInChildren<Pickup>().ToList();

        // Clone the pickups the number of times specified
        foreach (Pickup pickup in pickups)
        {
            // Cloning doubles the stock: each original gets one copy under the same parent, moved
            // down (i + 1) * 2, which is 2 units with i at 0.
            int numInstances = 1;
            Pickup capturePickup = pickup;
            for (int i = 0; i < numInstances; i++)
            {
                // Instantiate
                Pickup clone = Instantiate(capturePickup) as Pickup;
                clone.name = capturePickup.name;
                clone.transform.parent = capturePickup.transform.parent;
                clone.transform.localPosition = capturePickup.transform.localPosition;

                // Offset so that the clone doesn't collide with the original
                Vector3 offsetLocalPosition = clone.transform.localPosition;
                offsetLocalPosition.y -= (i + 1) * (2);
                clone.transform.localPosition = offsetLocalPosition;
            }
        }

        // Read again after cloning so the list holds originals and clones; FindPickupAndAttach
        // needs Start to have run, since _pickups is assigned only here.
        _pickups = GetComponentsInChildren<Pickup>().ToList();
        foreach (Pickup pickup in _pickups)
        {
            pickup.pooledComponent = pickup.AddComponent<Pooled>();
        }
    }


    // Find a pickup that's not being used and then attach it to something.
    public Pickup FindPickupAndAttach(PickupType pickupType, Transform parent)
    {
        int count = _pickups.Count;
        for (int n = 0; n < count; n++)
        {
            Pickup pickup = _pickups[n];

            // The first free pickup of the matching type wins; it is parented to the caller's
            // transform at zero local offset and rotation and recorded as attached.
            if (pickup.type == pickupType)
            {
                Pooled pooled = pickup.pooledComponent;
                if (pooled.isInPool)
                {
                    pooled.isInPool = false;

                    pickup.parent = parent;
                    pickup.localPosition = Vector3.zero;
                    pickup.localRotation = Quaternion.identity;

                    _attachedPickups.Add(pickup);

                    return pickup;
                }
            }
        }

        // Return null if all objects are being used
        // so the caller doesn't try to use it
        return null;
    }


    // Take a pickup and put it back in the pool
    public virtual void DetachPickupAndReturn(Pickup pickup)
    {
        // For a pickup not in the attached list, only the removal is skipped; its parent and pose
        // still come from its Pooled component.
        _attachedPickups.Remove(pickup);

        Pooled pooled = pickup.pooledComponent;

        pickup.parent = pooled.parentWhenInPool;
        pickup.localPosition = pooled.localPositionWhenInPool;
        pickup.localRotation = pooled.localRotationWhenInPool;

        pooled.isInPool = true;
    }


    public int GetNumActivePickups(PickupType? pickupType = null)
    {
        int num = 0;

        int count = _attachedPickups.Count;
        for (int n = 0; n < count; n++)
        {
            Pickup pickup = _attachedPickups[n];

            // A null type counts every attached pickup; PickupLocator passes a type to allow only
            // one of some kinds at a time.
            if (pickupType == null || pickup.type == pickupType.Value)
            {
                num++;
            }
        }

        return num;
    }


    private void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition)
        {
            // Only lent pickups are paused or resumed; pickups sitting in the pool are left as
            // they are.
            case GameStateTransition.Playing_To_Paused:
                {
                    int count = _attachedPickups.Count;
                    for (int n = 0; n < count; n++)
                    {
                        _attachedPickups[n].anims.PauseAnimations();
                    }
                    break;
                }
            case GameStateTransition.Resuming_To_Playing:
                {
                    int count = _attachedPickups.Count;
                    for (int n = 0; n < count; n++)
                    {
                        _attachedPickups[n].anims.ResumeAnimations();
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
}
