using UnityEngine;

/// <summary>
/// One weapon of an mgGun: FireRate is the shot interval (in sixtieths of a second) and Shoot
/// spawns the projectile at the gun's fire point, aimed at the aim position, owned by the gun's car.
/// </summary>
public class WeaponLauncher : MonoBehaviour {
	public GameObject projectile;
	public float FireRate = 10f;

	public void Shoot(mgGun gun, Vector3 aimPos) {
		if (projectile == null || gun == null) return;

		Transform firePoint = gun.firePoint != null ? gun.firePoint : gun.transform;
		Quaternion rot = firePoint.rotation;
		Vector3 dir = aimPos - firePoint.position;
		if (dir.sqrMagnitude > 0.0001f) {
			rot = Quaternion.LookRotation(dir);
		}

		GameObject shot = Instantiate(projectile, firePoint.position, rot) as GameObject;
		if (shot == null) return;

		// The projectile learns whose shot it is, so Bullet and mgProjectile skip the shooter
		// and credit the damage.
		mgProjectile proj = shot.GetComponent<mgProjectile>();
		if (proj != null) {
			proj.fire(gun.car);
		}
	}
}
