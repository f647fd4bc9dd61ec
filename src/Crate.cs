/*
 * Logs its use and plays the assigned clip on the Animation.
 */
using UnityEngine;

public class Crate : MonoBehaviour
{

    public Animation anim;
    public AnimationClip clip;

    public void OnUse()
    {
        Debug.Log(name + " used.");

        anim.Play(clip.name);
    }
}
