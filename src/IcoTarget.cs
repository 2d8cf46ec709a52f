using UnityEngine;

/// <summary>
/// A target standing on a destination side: while it overlaps the side, the side's trigger reports it
/// on every physics step (OnTriggerStay) and the side lets only an IcoMover land there. When the
/// reports stop, because the target left the side, the side is released.
/// </summary>
public class IcoTarget : MonoBehaviour
{
    private DestinationSideScript activeDestinationSide;
    private bool isReported = false;

    public void SetActiveDestinationSide(DestinationSideScript destinationSide)
    {
        if (activeDestinationSide != null && activeDestinationSide != destinationSide)
        {
            activeDestinationSide.SetIsOccupiedByIcoTarget(false);
        }
        activeDestinationSide = destinationSide;
        isReported = true;
    }

    /// <summary>
    /// Runs before the physics step that sends the trigger messages, so a side not reported since the
    /// last step is no longer overlapped.
    /// </summary>
    void FixedUpdate()
    {
        if (activeDestinationSide != null && !isReported)
        {
            activeDestinationSide.SetIsOccupiedByIcoTarget(false);
            activeDestinationSide = null;
        }
        isReported = false;
    }
}
