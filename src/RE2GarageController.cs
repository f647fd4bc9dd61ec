/*
 * Moves the garage's main camera toward the current camera state every frame. Its horizontal
 * position follows this object, which a NavMeshAgent walks to the chosen camera. Its height eases
 * toward that camera's height, and its rotation turns toward the look-at target. MoveTo sets the
 * agent's destination and waits for arrival before snapping the rotation to the chosen camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RE2Utility;
public class RE2GarageController : MonoBehaviour
{
    public Camera mainCamera;
    public NavMeshAgent agent;
    public Camera currentTarget;
    public GameObject target;
    
    void Start()
    {

    }

    void Update()
    {
        // Editor-only shortcut: pressing O adds 100 money and 100 EXP.
        if (UnityEngine.Application.isEditor)
        {

            if (Input.GetKeyDown(KeyCode.O))
            {
                RE2GameManager.Money += 100;
                Singleton<RE2GameManager>.Instance.EXP += 100;
            }
        }

        Quaternion correctRot = Quaternion.LookRotation(target.transform.position - mainCamera.transform.position);
        Quaternion currentRot = Quaternion.RotateTowards(mainCamera.transform.rotation, correctRot, 1.5f);
        float targetPosY = currentTarget.transform.position.y;
        float moveY = Mathf.MoveTowards(mainCamera.transform.position.y, targetPosY, 0.05f);
        // Steps are fixed per frame, not scaled by time: 0.1 units of position, 0.05 of height and
        // 1.5 degrees of rotation.
        Vector3 current = Vector3.MoveTowards(mainCamera.transform.position, transform.position, 0.1f);
        current.y = moveY;
        mainCamera.transform.position = current;
        mainCamera.transform.rotation = currentRot;

        ArenaFov();
    }

    void ArenaFov()
    {
        if (currentTarget.name.Contains("Arena"))
        {
            // At 0.1 degrees per frame, going from 60 to 30 takes 300 frames.
            mainCamera.fieldOfView = Mathf.MoveTowards(mainCamera.fieldOfView, 30f, 0.1f);
        }
        else
        {
            mainCamera.fieldOfView = Mathf.MoveTowards(mainCamera.fieldOfView, 60f, 0.1f);
        }
    }

    public void MoveTo(Camera cam, GameObject tar)
    {
        currentTarget = cam;
        target = tar;
        agent.SetDestination(cam.transform.position);
        StartCoroutine(WaitForAgent(new System.Action(OnReached)));
    }

    void OnReached()
    {
        mainCamera.transform.rotation = currentTarget.transform.rotation;
    }

    IEnumerator WaitForAgent(System.Action onEnd)
    {
        // Arrival means the agent's remaining distance is 0.15 or less.
        while (agent.remainingDistance > 0.15f)
        {
            yield return null;
        }
        onEnd();
    }
}
