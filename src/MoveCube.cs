/*
 * Moves this object at a constant velocity each physics step and lengthens the rope when the
 * object comes within one unit of the rope's length from the rope's last control point.
 */
using UnityEngine;

public class MoveCube : MonoBehaviour
{    
    public PhysicsTools.Rope rope;
    public Vector3 velocity = new Vector3(0, 0, 0);

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        Vector3 cur_pos = gameObject.transform.position;
        cur_pos += velocity * Time.fixedDeltaTime;
        gameObject.transform.position = cur_pos;

        Vector3 attach_pos = rope.controlPoints[rope.controlPoints.Count - 1].globalPos(rope);

        float dist = (cur_pos - attach_pos).magnitude;

        float rope_len = rope.getLength();

        // With less than one unit of slack left, the rope grows by the distance moved this step.
        if ((rope_len - dist) < 1.0f)
        {
            rope.changeLength(velocity.magnitude * Time.fixedDeltaTime);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
