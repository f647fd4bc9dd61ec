/*
 * Weapon whose shoot and reload hooks only call the base RE2Weapon versions, so it behaves like
 * the base weapon.
 */
using UnityEngine;
using RE2WeaponSystem;

namespace RE2WeaponSystem
{
public class RE2WeaponSuper : RE2Weapon {

    protected override void OnShootEnd()
    {
        base.OnShootEnd();
    }

    protected override void OnReloadBegin()
    {
        base.OnReloadBegin();
    }

    protected override void OnShootBegin()
    {
        base.OnShootBegin();
    }

    protected override void OnReloadEnd()
    {
        base.OnReloadEnd();
    }
}
}
