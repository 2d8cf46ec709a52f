/*
 * Collects every ForceWallScript below this object during Awake and passes them to the TimeKeeper
 * singleton.
 */
using UnityEngine;

public class ForceFieldWallsContainer : MonoBehaviour
{
   
    void Awake ()
    {
        ForceWallScript[] wallScripts = GetComponentsInChildren<ForceWallScript>();
        TimeKeeper.Get().SetForceWalls(wallScripts);
	}

    void Start()
    {

    }
	void Update ()
    {
		
	}
}
