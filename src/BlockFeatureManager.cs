/*
 * Sets up the faces of a block from inspector flags and turns clicks on a face into one move or
 * rotation at a time. Awake caches the sibling rotator and mover. Start builds a side-to-feature
 * table, then walks the child sides, showing each side whose axis flag is set and giving it the
 * matching feature type. HandleClick records the clicked side, sets isBusy and hands the side to
 * the mover or rotator with OnFeatureActionComplete as the callback, which clears isBusy and
 * activeBlockSide. Clicks that arrive while isBusy is set are logged and dropped.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BlockFeatureManager : MonoBehaviour
{
    /// <summary>
    /// One flag per face; a child side is shown only when the flag for its sideType is set.
    /// </summary>
    [SerializeField] public  bool X_FRONT;
    [SerializeField] public  bool X_BACK;
    [SerializeField] public  bool Y_FRONT;
    [SerializeField] public  bool Y_BACK;

    [SerializeField] public  bool Z_FRONT;
    [SerializeField] public  bool Z_BACK;

    /// <summary>
    /// Feature type for the side on each face, copied into listSideFeatures in Start.
    /// </summary>
    [SerializeField] public  EBlockFeatureType X_FRONT_TYPE;
    [SerializeField] public  EBlockFeatureType X_BACK_TYPE;
    [SerializeField] public  EBlockFeatureType Y_FRONT_TYPE;
    [SerializeField] public  EBlockFeatureType Y_BACK_TYPE;

    [SerializeField] public  EBlockFeatureType Z_FRONT_TYPE;
    [SerializeField] public  EBlockFeatureType Z_BACK_TYPE;

    /// <summary>
    /// Replaced by the child BlockSide components in InitSides and ActivateFeaturesInEditor, so any
    /// inspector value is overwritten.
    /// </summary>
    [SerializeField] private BlockSide[] blockSides;
    /// <summary>
    /// Each of the six EBlockSides keys appears once, and lookups scan the whole list.
    /// </summary>
    private List<KeyValuePair<EBlockSides, EBlockFeatureType>> listSideFeatures;
    private BlockRotator blockRotator;
    private BlockMover blockMover;
    /// <summary>
    /// Side whose feature is running; set in HandleClick and cleared in OnFeatureActionComplete.
    /// </summary>
    private BlockSide activeBlockSide;
    private bool isBusy;

    // Use this for initialization
    void Awake()
    {
        blockRotator = GetComponent<BlockRotator>();
        blockMover = GetComponent<BlockMover>();
    }

    // Use this for initialization
    void Start()
    {
        // InitFeatures must run first because InitSides reads listSideFeatures.
        InitFeatures();
        InitSides();
    }

    private void InitFeatures()
    {
        listSideFeatures = new List<KeyValuePair<EBlockSides, EBlockFeatureType>>();
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.X_BACKWARD, X_BACK_TYPE));
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.X_FORWARD, X_FRONT_TYPE));
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.Y_BACKWARD, Y_BACK_TYPE));
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.Y_FORWARD, Y_FRONT_TYPE));
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.Z_BACKWARD, Z_BACK_TYPE));
        listSideFeatures.Add(new KeyValuePair<EBlockSides, EBlockFeatureType>(EBlockSides.Z_FORWARD, Z_FRONT_TYPE));
    }

    private void InitSides()
    {
        blockSides = GetComponentsInChildren<BlockSide>();

        for(int i = 0; i < blockSides.Length; i++)
        {
            // Visibility is set for every side, including sides that also receive a feature.
            ActivateSide(blockSides[i]);

            for(int j = 0; j < listSideFeatures.Count; j++)
            {
                // Keys are distinct, so a side matches at most one entry, and a side whose
                // sideType is none of the six gets no feature.
                if(blockSides[i].sideType.Equals(listSideFeatures[j].Key))
                {
                    blockSides[i].ActivateFeature(listSideFeatures[j].Value);
                }
            }
        }
    }

    private void ActivateSide(BlockSide blockSide)
    {
        // At most one check can match because sideType has a single value; for example, a
        // Y_FORWARD side with Y_FRONT false stays hidden even when Y_BACK is true.
        bool sideActive = false;

        if(blockSide.sideType.Equals(EBlockSides.X_BACKWARD) && X_BACK)
        {
            sideActive = true;
        }
        if(blockSide.sideType.Equals(EBlockSides.X_FORWARD) && X_FRONT)
        {
            sideActive = true;
        }
        if(blockSide.sideType.Equals(EBlockSides.Y_BACKWARD) && Y_BACK)
        {
            sideActive = true;
        }
        if(blockSide.sideType.Equals(EBlockSides.Y_FORWARD) && Y_FRONT)
        {
            sideActive = true;
        }
        if(blockSide.sideType.Equals(EBlockSides.Z_BACKWARD) && Z_BACK)
        {
            sideActive = true;
        }
        if(blockSide.sideType.Equals(EBlockSides.Z_FORWARD) && Z_FRONT)
        {
            sideActive = true;
        }

        if(sideActive)
        {
            blockSide.SetActive(true);
        } else
        {
            blockSide.SetActive(false);
        }
    }

    public void HandleClick(BlockSide blockSide)
    {
        if(isBusy)
        {
            Debug.Log("Can't launch feature as another feature is in progress");
            return;
        }
        // Set before the feature starts, so any click before the completion callback is refused.
        isBusy = true;
        activeBlockSide = blockSide;

        UseFeature(activeBlockSide.featureType);
    }

    private void UseFeature(EBlockFeatureType featureType)
    {
        switch(featureType)
        {
            case EBlockFeatureType.MOVER:
                Move();
                break;
            case EBlockFeatureType.ROTAOR:
                Rotate();
                break;
        }
    }

    private void Rotate()
    {
        // The callback ends the busy state when the rotator reports completion.
        blockRotator.Rotate(activeBlockSide, OnFeatureActionComplete);
    }

    private void Move()
    {
        blockMover.Move(activeBlockSide, OnFeatureActionComplete);
    }

    private void OnFeatureActionComplete()
    {
        isBusy = false;
        // Runs before activeBlockSide is cleared because it acts on the side that just finished.
        activeBlockSide.TurnClockwiseIfNeeded();
        activeBlockSide = null;
    }

    public void ActivateFeaturesInEditor()
    {
        // Unlike InitSides, this reads no flags or feature types; each side runs its own editor
        // activation.
        blockSides = GetComponentsInChildren<BlockSide>();

        for(int i = 0; i < blockSides.Length; i++)
        {
            ActivateSideInEditor(blockSides[i]);
        }
    }

    private void ActivateSideInEditor(BlockSide side)
    {
        side.ActivateInEditor();
    }
}
