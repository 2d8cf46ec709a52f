/*
 * Holds the cube-type and weapon-type block prefabs and runs its UI generation step once in Start.
 */
using UnityEngine;

public class WeaponsInCubesGenerator : MonoBehaviour
{
	public Transform cubeTypeBlockPrefab;
	public Transform weaponTypeBlockPrefab;

	void Start()
	{
		GenerateWeaponsUI();
	}

	private void GenerateWeaponsUI()
	{

	}

	void Update()
	{

	}
}
