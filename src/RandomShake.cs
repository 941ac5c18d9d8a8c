/*
 * Jitters the main camera with a fresh random x and y offset every frame for duration seconds,
 * then restores its position. PlayShake restores any interrupted shake and restarts the coroutine,
 * and Reset ends a running shake early.
 */
using UnityEngine;
using System.Collections;

public class RandomShake : MonoBehaviour
{

    public bool test = false;

    public float duration = 0.5f;
    public float magnitude = 0.1f;

    /// <summary>
    /// Reset sets this flag and PlayShake clears it; the Shake loop checks it on every frame.
    /// </summary>
    private bool hasReset = false;

    Vector3 beginCamPos = Vector3.zero;
    Vector3 originalCamPos;
    bool shaking;

    public void PlayShake()
    {
        // A shake cut short puts the camera back before the next one takes its position.
        if (shaking)
            Camera.main.transform.position = originalCamPos;
        StopAllCoroutines();
        hasReset = false;
        StartCoroutine("Shake");
    }

    void Start(){
        // beginCamPos is this object's position, which is not necessarily the camera's.
        beginCamPos = this.transform.position;
    }

    void Update()
    {
        // test is never cleared here, so while it stays set, a new shake restarts every frame.
        if (test)
        {
            PlayShake();
        }
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        originalCamPos = Camera.main.transform.position;
        shaking = true;

        while (elapsed < duration && !hasReset)
        {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;

            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }

    /// <summary>
    /// If a shake is running, its loop exits on its next step and then restores originalCamPos,
    /// replacing the beginCamPos set here.
    /// </summary>
    public void Reset()
    {
        Camera.main.transform.position = beginCamPos;
        hasReset = true;
    }
}
