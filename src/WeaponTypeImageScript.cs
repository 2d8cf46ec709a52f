/*
 * A component whose Start and Update both do nothing.
 */
using UnityEngine;

public class WeaponTypeImageScript : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{

	}
}
