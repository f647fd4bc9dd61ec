using UnityEngine;
using System.Collections;

namespace RE2WeaponSystem
{
public class RE2WeaponShotgun : RE2Weapon {

	public ShootGunSettings shootGunSettings;
	IEnumerator oneShotReloadCoroutine;

        [System.Serializable]
        public class ShootGunSettings
        {
            public AnimationClip oneShotReload;
            public AnimationClip endReload;
        }

	/// <summary>
	/// Loads shells one at a time after stopping corutine.
	/// </summary>
	protected override void OnReloadEnd() 
	{
		oneShotReloadCoroutine = OneShotReloading();
		StopCoroutine(corutine);
		StartCoroutine(oneShotReloadCoroutine);
		
	}
	
	IEnumerator OneShotReloading()
	{
		// Capped by reserve ammo: clip 8, loaded 5, reserve 2 loads 2.
		int bulletsToLoad = weaponSettings.maxClipBulletsCount - weaponSettings.CurrentClipBulletsCount;
		
		if(weaponSettings.CurrentBulletsCount < bulletsToLoad)
		{//Not enough bullets for full magazine
			bulletsToLoad = weaponSettings.CurrentBulletsCount;
		} 
		
		for (int i = 0; i < bulletsToLoad; i++)
		{
            animationSettings.anim.Play(shootGunSettings.oneShotReload.name);;
            AudioSource reloadObj;
            SoundManager.PlayRandomClip(AudioSettings.ReloadSounds, transform.position, out reloadObj);
			// A shell counts only after its animation plus 0.1 s, so interrupting keeps shells
			// already loaded.
			yield return new WaitForSeconds(shootGunSettings.oneShotReload.length + 0.1f); 
			weaponSettings.ReloadOne();
		}
        AudioSource endReloadObj;
        SoundManager.PlayRandomClip(AudioSettings.EndReloadSounds, transform.position, out endReloadObj);;
        animationSettings.anim.Play(shootGunSettings.endReload.name);;
        yield return new WaitForSeconds(shootGunSettings.endReload.length);;
		oneShotReloadCoroutine = null;
		State = RE2WeaponStates.Idle;
	}

    protected override void OnShootBegin()
    {
		
        // Firing cancels a shell-by-shell reload in progress.
        OnReloadInterupted();
        base.OnShootBegin();

    }
	
	void OnReloadInterupted()
	{
		if(oneShotReloadCoroutine != null)
			StopCoroutine(oneShotReloadCoroutine);
		oneShotReloadCoroutine = null;
	}

	/// <summary>
	/// Putting the weapon away stops its coroutines, the shell reload among them.
	/// </summary>
	void OnDisable()
	{
		oneShotReloadCoroutine = null;
	}

	/// <summary>
	/// Fire with a shell in the clip breaks a shell-by-shell reload off into a shot; a melee that
	/// Update started out of the reload breaks it off too.
	/// </summary>
	protected override void PostUpdate()
	{
		if (oneShotReloadCoroutine != null && State == RE2WeaponStates.Reloading && InputManager.fire && weaponSettings.CanShoot)
			State = RE2WeaponStates.Shoot;
		if (State == RE2WeaponStates.Melee)
			OnReloadInterupted();
	}
}
}
