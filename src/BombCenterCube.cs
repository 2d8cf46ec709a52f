/*
 * Center cube of a bomb: detonation and undo are passed to its BlinkOutDestroyer as BlinkOut and
 * BlinkBack. Start fetches the components, so both calls need Start to have run.
 */
using UnityEngine;

public class BombCenterCube : MonoBehaviour {

    private MeshRenderer meshRenderer;
    private MeshRendererColorScript meshRendererColorScript;
    private BlinkOutDestroyer blinkOutDestroyer;
    // Use this for initialization
    void Start ()
    {
        this.blinkOutDestroyer = GetComponent<BlinkOutDestroyer>();
        this.meshRenderer = GetComponent<MeshRenderer>();
        this.meshRendererColorScript = GetComponent<MeshRendererColorScript>();       
	}

    public void RevertSnapshot()
    {
        this.blinkOutDestroyer.BlinkBack();
    }

    public void Shoot()
    {
        this.blinkOutDestroyer.BlinkOut();
    }

    // Update is called once per frame
    void Update () {
		
	}
}
