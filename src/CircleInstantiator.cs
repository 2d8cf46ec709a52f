/*
 * Spawns numPoints prefab blocks evenly around an ellipse centred on this object, sets each up as
 * a voxel block and parents it here. Vertical mode lays the ring in XY, joins each block to the
 * previous one with a FixedJoint, makes two blocks stationary and finally turns the object 90
 * degrees about Z. Otherwise the ring lies flat in XZ with both radii forced to 3.7.
 */
using UnityEngine;

public class CircleInstantiator : MonoBehaviour {

    public GameObject pointPrefab;
    public int numPoints = 20;
    public float radiusX;
    public float radiusY;
    public bool isCircular;

    public Vector3 centerPos = new Vector3(0,0,32);
    private Vector3 pointPos;

    //Vertical
    public bool vertical = true;

	// Use this for initialization
	void Start () {
        if (!vertical)
        {
            radiusX = 3.7f;
            radiusY = 3.7f;

        }

        if (isCircular) {
            radiusY = radiusX;
        }

        VoxelBlock prevBlock = null;
        centerPos = this.transform.position;
        for (int i = 0; i < numPoints; i++)
        {
            // Point i sits 2π·i/numPoints round from the top point (0, radiusY); with 20 points, i
            // = 5 gives angle π/2, so x = radiusX and y = 0.
            float progress = i * 1f / numPoints;
            float angle = progress * Mathf.PI * 2;
            float x = Mathf.Sin(angle) * radiusX;
            float y = Mathf.Cos(angle) * radiusY;

            if (vertical){
                pointPos = new Vector3(x, y) + centerPos;
            }
            else if (!vertical) {
                pointPos = new Vector3(x, 0, y) + centerPos;
            }

        
            GameObject block = Instantiate(pointPrefab, pointPos, Quaternion.identity);

            VoxelBlockConfig config =  VoxelBlockConfig.Init(EVoxelBlockType.MEDIUM);
            config.isGravitable = true;

            if (vertical) {
                // Integer division: with 20 points the stationary blocks are indices 1 and 9.
                if (i==1 || i==numPoints/2-1)
                {
                    config = VoxelBlockConfig.Init(EVoxelBlockType.STATIONARY);
                    config.isGravitable = false;
                }
                

                if (prevBlock != null)
                {
                    FixedJoint joint = block.AddComponent<FixedJoint>();
                    joint.connectedBody = prevBlock.GetComponent<Rigidbody>();
                }
            }
            
	
            block.GetComponent<VoxelBlock>().Init(config);
            block.transform.LookAt(centerPos);
            block.transform.parent = transform;
            
            // Turns each block's position about the centre by this object's yaw, so the ring
            // follows the spawner's Y rotation.
            block.transform.RotateAround(centerPos, Vector3.up, transform.eulerAngles.y);
            prevBlock = block.GetComponent<VoxelBlock>();
        }

        if (vertical){
            transform.eulerAngles = new Vector3(0,0,90);
        }
    }
}
