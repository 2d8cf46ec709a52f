/*
 * Holds the single active DiamondLaserShaft for the scene, reached through Get.
 * SetActiveLaserShaft takes a shaft only while none is held, so other callers get false until
 * ResetActiveLaserShaft deselects and clears it. MoveToNewGroup acts on the held shaft.
 */
using UnityEngine;

public class DiamondLaserShaftsController : MonoBehaviour
{


    private static DiamondLaserShaftsController instance;

    private DiamondLaserShaft activeLaserShaft;

    public static DiamondLaserShaftsController Get()
    {
        if (instance == null)
        {
            // The scene is searched only while no instance is cached; the result is null if no
            // controller exists, and a destroyed instance compares equal to null, so it is
            // searched for again.
            instance = (DiamondLaserShaftsController)FindObjectOfType(typeof(DiamondLaserShaftsController));
        }
        return instance;
    }

    /// <summary>
    /// Try to grab Laser shaft
    /// </summary>
    /// <returns><c>true</c>, if active laser shaft was set, <c>false</c> otherwise.</returns>
    /// <param name="laserShaft">Laser shaft.</param>
    public bool SetActiveLaserShaft(DiamondLaserShaft laserShaft)
    {
        if (activeLaserShaft == null)
        {
            activeLaserShaft = laserShaft;
            return true;
        }
        return false;
    }

    public void MoveToNewGroup(GameObject targetGroup)
    {
        // Needs an active shaft; with none held this dereferences null.
        activeLaserShaft.transform.parent = targetGroup.transform;
    }


    public DiamondLaserShaft GetActiveLaserShaft()
    {
        return activeLaserShaft;
    }

    public void ResetActiveLaserShaft()
    {
        if (activeLaserShaft != null)
        {
            activeLaserShaft.DeSelect();
            activeLaserShaft = null;
        }
    }

    public bool IsActiveLaserShaft(DiamondLaserShaft laserShaft)
    {
        if (activeLaserShaft == null)
        {
            return false;
        }

        return activeLaserShaft.Equals(laserShaft);
    }

    public void MoveActiveLaserShaftToPosition(Vector3 position)
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
