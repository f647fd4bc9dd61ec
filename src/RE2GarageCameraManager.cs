/*
 * Holds the garage menu's camera states, each pairing a camera, a look-at object and a UI root.
 * SwitchCamera makes one state current and passes its camera and look-at target to
 * RE2GarageController, which moves the main camera. It then shows only that state's UI. Start
 * opens state 1 when the level manager requests the campaign screen, clearing that request, and
 * opens state 0 otherwise. The coroutine helpers interpolate this transform toward a target pose
 * over length seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RE2Utility;
public class RE2GarageCameraManager : Singleton<RE2GarageCameraManager>
{
    [System.Serializable]
    public class RE2GarageState
    {
        public Camera cam;
        public GameObject camTarget;


        public GameObject uiObjects;
    }

    public RE2GarageState[] states;
    public RE2GarageState currentState
    {
        get;
        set;
    }
    public float length;
    float stopDistance = float.Epsilon;

    public NavMeshAgent agent;
    Transform currentTarget;
    public RE2GarageController controller;
    void Start()
    {
        if (Singleton<RE2LevelManager>.instance.loadCampaingScreenAfterMenuLoaded)
        {
            Singleton<RE2LevelManager>.instance.loadCampaingScreenAfterMenuLoaded = false;
            // The flag is reset first, so later loads of this scene open on state 0.
            SwitchCamera(1);
        }
        else
        {
            SwitchCamera(0);
        }
    }

    void Update()
    {

    }

    public void SwitchCamera(int nextCam)
    {
        currentState = states[nextCam];
        controller.MoveTo(currentState.cam, currentState.camTarget);

        // All UI roots are hidden before the chosen one is shown, so exactly one stays active even
        // when the same state is picked again.
        foreach (var s in states)
        {
            s.uiObjects.SetActive(false);
        }

        currentState.uiObjects.SetActive(true);

    }

    void SortTransforms(ref Transform[] array, Transform endTarget)
    {
        List<Transform> sorted = new List<Transform>();
        sorted.AddRange(array);
        // Sorts nearest first by squared distance from this transform; the comparator returns that
        // difference rounded up to an integer.
        sorted.Sort(delegate (Transform c1, Transform c2)
        {
            return Mathf.CeilToInt((transform.position - c1.position).sqrMagnitude - (transform.position - c2.position).sqrMagnitude);
        });

        for (int i = 0; i < sorted.Count; i++)
        {
            if (i < sorted.Count - 1)
                if (sorted[i] == endTarget)
                {
                    for (int e = i + 1; e < sorted.Count; e++) { sorted.RemoveAt(e); }
                    break;
                }
        }

        array = sorted.ToArray();

    }

    IEnumerator MoveWithWaypoints(Transform[] targets)
    {
        float endTime = Time.timeSinceLevelLoad + length;

        for (int i = 0; i < targets.Length; i++)
        {
            float startTime = Time.timeSinceLevelLoad;
            Vector3 startPos = transform.position;
            Quaternion startRot = transform.rotation;
            // Each waypoint gets an equal share of length, e.g. length 3 over three targets gives
            // 1 s per leg.
            float curLength = length / targets.Length;
            while (Vector3.Distance(transform.position, targets[i].position) > stopDistance)
            {
                float t = (Time.timeSinceLevelLoad - startTime) / curLength;
                MoveCamera(startPos, startRot, targets[i].position, targets[i].rotation, t);
                yield return null;
            }
        }
    }

    IEnumerator Move(Transform target)
    {
        currentTarget = target;
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;
        float startTime = Time.timeSinceLevelLoad;
        float endTime = Time.timeSinceLevelLoad + length;
        while (Vector3.Distance(transform.position, target.position) > stopDistance)
        {
            // Lerp clamps t to 1, so after length seconds the pose equals the target and the loop
            // ends; with length 2 the camera is halfway at 1 s.
            float t = (Time.timeSinceLevelLoad - startTime) / length;
            MoveCamera(startPos, startRot, target.position, target.rotation, t);
            yield return null;
        }
    }


    void MoveCamera(Vector3 startPos, Quaternion startRot, Vector3 finishPos, Quaternion finishRot, float time)
    {

        transform.position = Vector3.Lerp(startPos, finishPos, time);
        transform.rotation = Quaternion.Lerp(startRot, finishRot, time);
    }
}
