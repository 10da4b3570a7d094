/*
 * Shared coroutine host that animates a transform's position, scale or Euler angles from a start
 * value to an end value. Awake publishes the most recently awakened instance through Instance, so
 * one must exist in the scene before callers use it. Each animation lerps over about
 * 1/speedMuliplier seconds, snaps to the end value and runs independently of the others, and
 * StopAll cancels all of them at once.
 */
using System.Collections;
using UnityEngine;

public class MoveControl : MonoBehaviour{

    static public MoveControl Instance;
    
    void Awake()
    {
        Instance = this;
    }

    IEnumerator MoveTransform(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier = 1)
    {
        // Example: with speedMuliplier 2 at 60 fps, step grows by about 0.033 per frame and
        // finishes in about 30 frames.
        for (float step = 0; step < 1f; step += Time.deltaTime * speedMuliplier)
        {
            tr.position = Vector3.Lerp(startPos, endPos, step);
            yield return null;
        }
        tr.position = endPos;
    }
    IEnumerator ScaleAnimation(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier = 1)
    {
        for (float step = 0; step < 1f; step += Time.deltaTime * speedMuliplier)
        {
            tr.localScale = Vector3.Lerp(startPos, endPos, step);
            yield return null;
        }
        tr.localScale = endPos;
    }
    IEnumerator RotateAnimation(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier = 1)
    {
        for (float step = 0; step < 1f; step += Time.deltaTime * speedMuliplier)
        {
            // Angles are lerped componentwise, so going from 350 to 10 sweeps back through 180
            // instead of taking the short way round.
            tr.eulerAngles = Vector3.Lerp(startPos, endPos, step);
            yield return null;
        }
        tr.eulerAngles = endPos;
    }

    public void ScaleAnim(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier = 1)
    {
        StartCoroutine(ScaleAnimation(tr, startPos, endPos, speedMuliplier));
    }
    public void StopAll()
    {
        StopAllCoroutines();
    }

    public void Move(Transform tr, Vector3 startPos, Vector3 endPos)
    {
        StartCoroutine(MoveTransform(tr, startPos, endPos));
    }
    public void Move(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier)
    {
        StartCoroutine(MoveTransform(tr, startPos, endPos, speedMuliplier));
    }
    public void RotateAnim(Transform tr, Vector3 startPos, Vector3 endPos, float speedMuliplier = 1)
    {
        StartCoroutine(RotateAnimation(tr,startPos, endPos, speedMuliplier));
    }
	
}
