/*
 * Refills ammo from a box. Open calls OnPickUpAmmo on each managed weapon and disables the
 * Useable. Update re-enables it once rechargeTime has passed, and the lid closes two seconds after
 * opening.
 */
using UnityEngine;

public class ArenaWeaponBox : MonoBehaviour
{
    public float rechargeTime;
    float lastUsed = 0;

    public Animation anim;
    public AnimationClip openAnimation;
    public AnimationClip closeAnimation;

    public Useable useable;

    public AudioClip openSound;
    public AudioClip closeSound;

    void Start()
    {
        Charged();
    }

    void Update()
    {
        // Because lastUsed starts at 0, the box is charged at once. If opened at 100 s with
        // rechargeTime 30, it is usable again after 130 s.
        if (Time.timeSinceLevelLoad > lastUsed + rechargeTime)
        {
            Charged();
        }
    }

    public void Charged()
    {
        useable.enabled = true;
    }

    public void Open()
    {
        if (!useable.enabled)
            return;

        foreach( RE2WeaponSystem.RE2Weapon w in RE2WeaponSystem.RE2WeaponManager.instance.weapons)
        {
            w.OnPickUpAmmo();
        }

        if (openSound)
        {
            SoundManager.PlayClip(openSound, transform.position, 1f, 1f, 1f, 500f);
        }

        lastUsed = Time.timeSinceLevelLoad;
        useable.enabled = false;
        anim.Play(openAnimation.name);
        Invoke("Close", 2f);
    }

    public void Close()
    {
        anim.Play(closeAnimation.name);
        if (closeSound)
        {
            SoundManager.PlayClip(closeSound, transform.position, 1f, 1f, 1f, 500f);
        }
    }
}
