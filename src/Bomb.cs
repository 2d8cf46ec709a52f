/*
 * Applies a bomb explosion to voxel blocks and bomb-side pieces in a sphere of physics colliders.
 * Init must run first: it stores the touched voxel's position and whether the touched object is a
 * block bomb. Fire or Shoot then collects colliders on voxelsMask and skips any that sit behind a
 * "ForceFieldWall" hit. They push the rest with explosion force and destroy movable-block side
 * containers that share the bomb's parent. Shoot also picks a radius per weapon type, starts
 * chained block bombs and spawns the visual effects.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;

public class Bomb : Weapon
{
	/// <summary>
	/// Explosion strength passed to AddExplosionForce; set in Init and, for block bombs, again in
	/// Shoot.
	/// </summary>
	private float power;

	private float radius;

	/// <summary>
	/// Centre of the explosion for ordinary bombs; block bombs use their own transform position
	/// instead.
	/// </summary>
	private Vector3 voxelPosition;

	private Transform voxelBlock;

	private bool isBlockBomb;

	/// <summary>
	/// Only colliders on these layers are gathered by the overlap sphere.
	/// </summary>
	public LayerMask voxelsMask;

	/// <summary>
	/// The Weapon snapshot, move and fade hooks do nothing for a bomb.
	/// </summary>
	public override void MoveToLastPosition ()
	{
	
	}
	
	public override void TakeSnapshot ()
	{

	}

	public void Init (float touchDistance, Transform touchedVoxelIn, bool isBlockBombIn)
	{
		voxelPosition = touchedVoxelIn.transform.position;
		voxelBlock = touchedVoxelIn;
		isBlockBomb = isBlockBombIn;

		float distanceFactor = MathUtil.MapValue (0.3f, 1, 1, 10, touchDistance);

		if (distanceFactor < 1) {
			distanceFactor = 1;
		}

		// Distance factor buckets: up to 2 gives 50000, above 2 gives 900000.
		if (distanceFactor <= 2) {
			distanceFactor = 1;
			
			power = 50000 * distanceFactor;	
		} else if (distanceFactor <= 3) {
			distanceFactor = 2;
			
			power = 900000;	
		} else if (distanceFactor > 3) {
			distanceFactor = 3.5f;
			
			power = 900000;	
		}
		// Whatever branch ran above, power settles at 50000 here, so only the block-bomb case
		// below changes the final value.
		distanceFactor = 1;
		power = 50000 * distanceFactor;	
	

		radius = 5;

		if (isBlockBomb) {
			power = 1000;
			radius = 7;
		}
	}

	public override void FadeLightOut (float time)
	{

	}

	public override void Fire ()
	{
		Vector3 explosionOriginPoint = voxelPosition;

		if (isBlockBomb) {
			explosionOriginPoint = transform.position;
		}

		Collider[] colliders = Physics.OverlapSphere (explosionOriginPoint, radius, voxelsMask.value);

		foreach (var item in colliders) {				
			Rigidbody rb = item.GetComponent<Rigidbody> ();

			VoxelBlock voxel = item.GetComponent<VoxelBlock> ();

			if (voxel != null) {
				
				// Casts from the origin towards the voxel; a force-field wall hit closer than the
				// voxel shields it, so neither explosion mode nor force is applied.
				var hits = Physics.RaycastAll (explosionOriginPoint, (voxel.transform.position - explosionOriginPoint).normalized, radius);

				for (int i = 0; i < hits.Length; i++) {
					if (hits [i].transform.CompareTag ("ForceFieldWall")) {		
						if (Vector3.Distance (item.transform.position, explosionOriginPoint) > hits [i].distance) {
							voxel = null;
							rb = null;
							break;
						}
					}
				}
			} 

			MovableBlockSideContainer containerBlock = item.GetComponent<MovableBlockSideContainer> ();

			// Container removal does not depend on the shield check above; it needs only the same
			// parent as this bomb.
			if (containerBlock != null) {
				if (containerBlock.transform.parent.GetInstanceID ().Equals (transform.parent.GetInstanceID ())) {
					Destroy (containerBlock.transform.gameObject);
				}
			}
		


			if (voxel != null) {
				voxel.EnableExplosionMode ();
			}

			if (rb != null) {				
				BombSideScript bombSide = item.GetComponent<BombSideScript> ();
				
				if (bombSide != null) {					
					// Bomb sides get a continuous force 100 times stronger, for example 5,000,000
					// for a 50000 power, while plain voxels get an instant velocity change.
					rb.AddExplosionForce (power*100, explosionOriginPoint, radius, 0, ForceMode.Force);
					
					bombSide.StartSpin ();	
				} else {		
					rb.AddExplosionForce (power, explosionOriginPoint, radius, 0, ForceMode.VelocityChange);					
				}
			} 
		}
	}

	public void Shoot (EWeaponType weaponType)
	{
		Vector3 explosionOriginPoint = voxelPosition;

		if (isBlockBomb) {
			explosionOriginPoint = transform.position;
		}

		// Radius is reset on every call, so the multipliers below never compound across repeated
		// shots.
		radius = 5;
		

		if (isBlockBomb) {
			power = 1000;
			radius = 7;
		}

		Transform explosionSphere = WeaponsManager.Get ().explosionMeteorBombSpherePrefab;



		MasterAudio.PlaySound ("boom_1", 0.8f);



		if (weaponType.Equals (EWeaponType.METEOR)) {
			
		} else if (weaponType.Equals (EWeaponType.SUPERBALL)) {
			explosionSphere = WeaponsManager.Get ().explosionSuperballBombSpherePrefab;

			// Superball doubles the radius, for example 5 to 10, or 7 to 14 for a block bomb; the
			// force-field ball uses 1.5, for example 5 to 7.5.
			radius *= 2;
			



		} else if (weaponType.Equals (EWeaponType.METEOR_FORCE_FIELD)) {
			explosionSphere = WeaponsManager.Get ().explosionForceFieldBallBombSpherePrefab;

			radius *= 1.5f;

			MasterAudio.PlaySound ("ff_anihilate_voxels");
		}

		Collider[] colliders = Physics.OverlapSphere (explosionOriginPoint, radius, voxelsMask.value);

		foreach (var item in colliders) {
				
			Rigidbody rb = item.GetComponent<Rigidbody> ();

			VoxelBlock voxel = item.GetComponent<VoxelBlock> ();

			Transform itemTransform = item.GetComponent<Transform> ();

			// Unlike Fire, every collider gets the shield test, not only voxels.
			if (itemTransform != null) {

				var hits = Physics.RaycastAll (explosionOriginPoint, (itemTransform.position - explosionOriginPoint).normalized, radius);

				for (int i = 0; i < hits.Length; i++) {
					if (hits [i].transform.CompareTag ("ForceFieldWall")) {		
						if (Vector3.Distance (item.transform.position, explosionOriginPoint) > hits [i].distance) {
							voxel = null;
							rb = null;
							break;
						}
					}
				}
			} 


			MovableBlockSideContainer containerBlock = item.GetComponent<MovableBlockSideContainer> ();
			
			if (containerBlock != null) {
				if (containerBlock.transform.parent.GetInstanceID ().Equals (transform.parent.GetInstanceID ())) {
					Destroy (containerBlock.transform.gameObject);
				}
			}

			if (voxel != null) {
				voxel.EnableExplosionMode ();
			}







			if (rb != null) {				
				
				BombSideScript bombSide = item.GetComponent<BombSideScript> ();


				
				if (bombSide != null) {

					// Only sides whose stored parent id matches this bomb's parent are pushed and
					// spun. The force-field ball pushes none of them but still spins them.
					if (bombSide.originalParentInstanceId.Equals (transform.parent.GetInstanceID ())) {


						
						if (weaponType.Equals (EWeaponType.METEOR)) {
							rb.AddExplosionForce (power, explosionOriginPoint, radius, 0, ForceMode.Force);
						} else if (weaponType.Equals (EWeaponType.SUPERBALL)) {
							rb.AddExplosionForce (power, explosionOriginPoint, radius, 0, ForceMode.Force);
						} 

						
						bombSide.StartSpin ();	
					}


					try {
						// Sets off a bomb block under the side's parent with a 0.2 argument; any
						// exception here is swallowed so the loop continues.
						BombBlockScript bombBlock = bombSide.transform.parent.GetComponentInChildren<BombBlockScript> ();

						if (bombBlock != null) {
							bombBlock.Shoot (weaponType, .2f);
						}
					} catch (Exception) {
						
					}
					
				} else {
					if (weaponType.Equals (EWeaponType.METEOR_FORCE_FIELD)) {
						if (voxel != null) {
						voxel.DestroyByForceField (false);
						}
					} else {

						// Clearing velocity first makes the resulting motion depend only on this
						// explosion.
						rb.velocity = Vector3.zero;
						rb.angularVelocity = Vector3.zero;

						rb.AddExplosionForce (power, explosionOriginPoint, radius, 0, ForceMode.VelocityChange);
					}
				}				
			} 
		}

		Transform explosionSphereTransform = Instantiate (explosionSphere);
		explosionSphereTransform.position = explosionOriginPoint;
		explosionSphereTransform.parent = transform.parent;
		// Unparenting last leaves the sphere at the scene root, at the origin position set above.
		explosionSphereTransform.parent = null;

		// Punches the scale to about twice the radius over 0.08 seconds, then destroys the sphere.
		explosionSphereTransform.DOPunchScale (Vector3.one * radius * 2.06f, .08f, 0, 0).OnComplete (() => {
			DestroyExplosionSphere(explosionSphereTransform);
		});

	
		Transform explosionBomb = null;

		if (weaponType.Equals (EWeaponType.METEOR)) {
			explosionBomb = Instantiate (WeaponsManager.Get().explosionBombPrefab);
		} else if (weaponType.Equals (EWeaponType.SUPERBALL)) {
			explosionBomb = Instantiate (WeaponsManager.Get().explosionBombSuperballPrefab);
		} else if (weaponType.Equals (EWeaponType.METEOR_FORCE_FIELD)) {
			explosionBomb = Instantiate (WeaponsManager.Get().explosionBombForceFieldBallPrefab);
		} 
		
		// Falls back to the meteor effect when the type matched no branch or its prefab
		// instantiated to null.
		if (explosionBomb == null) {
			explosionBomb = Instantiate (WeaponsManager.Get().explosionBombPrefab);
		}

		if (explosionBomb != null) {
			explosionBomb.position = explosionOriginPoint;
			explosionBomb.parent = transform.parent;
			explosionBomb.parent = null;
		}
	}

	private void DestroyExplosionSphere (Transform sphere)
	{
		Destroy (sphere.gameObject);
	}

	public override void RevertSnapshot ()
	{

	}

	void Start ()
	{

	}

	void Update ()
	{

	}
}
