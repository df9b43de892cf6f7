using UnityEngine;

/// <summary>
/// Holds the player's weapons, its BaseWeapon children, one per WeaponType; only the equipped one
/// is active. Shoot fires it; the weapons call back for the muzzle flash.
/// </summary>
public class WeaponManager : Singleton<WeaponManager>
{
	public static WeaponManager action;

	public BaseWeapon currentWeapon;

	/// <summary>
	/// Where each character holds its weapon, by character index.
	/// </summary>
	public Transform[] charactersAnchorPoints;

	/// <summary>
	/// Muzzle flash lights for shots on the ground and in the air, shown for flashDuration seconds.
	/// </summary>
	public GameObject gunshotFlash;
	public GameObject gunshotJumpFlash;
	public float flashDuration = 0.05f;

	void Awake()
	{
		action = this;
	}

	/// <summary>
	/// Equips the child weapon of that type. currentWeapon is set before the weapon is switched on,
	/// since its LaserCast reads it in OnEnable.
	/// </summary>
	public void InitWeapon(WeaponType type)
	{
		BaseWeapon chosen = null;
		foreach (BaseWeapon weapon in GetComponentsInChildren<BaseWeapon>(true))
		{
			if (weapon.type == type)
			{
				chosen = weapon;
			}
			else
			{
				weapon.gameObject.SetActive(false);
			}
		}

		currentWeapon = chosen;
		currentWeapon.gameObject.SetActive(true);
		currentWeapon.Init();
	}

	public void Shoot()
	{
		currentWeapon.Shoot();
	}

	public void GunshotFlashLight()
	{
		ShowFlash(gunshotFlash);
	}

	public void GunshotJumpFlashLight()
	{
		ShowFlash(gunshotJumpFlash);
	}

	/// <summary>
	/// A scene without flash lights shoots without them.
	/// </summary>
	private void ShowFlash(GameObject flash)
	{
		if (flash == null)
			return;

		flash.SetActive(true);
		CancelInvoke("HideFlashes");
		Invoke("HideFlashes", flashDuration);
	}

	private void HideFlashes()
	{
		if (gunshotFlash != null)
			gunshotFlash.SetActive(false);
		if (gunshotJumpFlash != null)
			gunshotJumpFlash.SetActive(false);
	}
}
