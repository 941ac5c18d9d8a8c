/*
 * Shakes the main camera along sine and cosine waves. PlayShake restores any interrupted shake,
 * stops running coroutines and starts Shake. Shake offsets the camera's x and y each frame for
 * duration seconds, then puts the camera back. Setting test in the Inspector plays one shake and
 * then clears the flag.
 */
using UnityEngine;
using System.Collections;

public class PeriodicShake : MonoBehaviour {

    public bool test;

    public float duration = 0.5f;
    public float speed = 3.0f;
    public float magnitude = 0.1f;

    Vector3 originalCamPos;
    bool shaking;

    public void PlayShake() {
        // A shake cut short puts the camera back before the next one takes its position.
        if (shaking)
            Camera.main.transform.position = originalCamPos;
        StopAllCoroutines();
        StartCoroutine("Shake");
    }

    void Update() {
        if (test) {
            test = false;
            PlayShake();
        }
    }

    IEnumerator Shake() {
        float elapsed = 0.0f;

        float randomStartX = Random.Range(-1000.0f, 1000.0f);
        float randomStartY = Random.Range(-1000.0f, 1000.0f);

        originalCamPos = Camera.main.transform.position;
        shaking = true;

        while (elapsed < duration) {

            elapsed += Time.deltaTime;

            // percentComplete runs from 0 to 1, so each wave's phase advances by speed radians
            // over the whole shake: 3 by default, just under half a cycle.
            float percentComplete = elapsed / duration;
            // Damping stays at 1 for the first 75%, then falls linearly to 0. At 87.5%,
            // 4*0.875-3=0.5, so damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float x = Mathf.Sin(randomStartX + percentComplete * speed);
            float y = Mathf.Cos(randomStartY + percentComplete * speed);

            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }
}
