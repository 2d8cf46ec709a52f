/*
 * On start, moves the object named BlocksMainContainer horizontally by this object's offset from
 * LevelCenter, so this object lands over the level center. The container keeps its height.
 */
using UnityEngine;

public class BlockCenterOnLevelScript : MonoBehaviour
{

    void Start()
    {
        Vector3 offset = transform.position - GameObject.Find("LevelCenter").transform.position;
        Transform blocksMainContainer = GameObject.Find("BlocksMainContainer").transform;
        float originalYPosition = blocksMainContainer.position.y;
        Vector3 newPosition = blocksMainContainer.position - offset;
        blocksMainContainer.position = new Vector3(newPosition.x, originalYPosition, newPosition.z);
    }
    void Update()
    {

    }
}
