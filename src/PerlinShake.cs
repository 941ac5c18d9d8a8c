/*
 * Shakes the main camera using noise samples. PlayShake restores any interrupted shake, stops
 * running coroutines and starts Shake. Shake offsets the camera's x and y from noise sampled along
 * two axes at a point that advances with progress, then restores the original position after
 * duration. Setting test plays one shake and then clears the flag.
 */
using UnityEngine;
using System.Collections;

public class PerlinShake : MonoBehaviour {

    public bool test;

    public float duration = 0.5f;
    public float speed = 1.0f;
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

        originalCamPos = Camera.main.transform.position;
        shaking = true;

        float randomStart = Random.Range(-1000.0f, 1000.0f);

        while (elapsed < duration) {

            elapsed += Time.deltaTime;

            // alpha moves speed units through the noise over the shake, so a larger speed gives a
            // faster wobble, and the random start picks a different stretch each time.
            float percentComplete = elapsed / duration;
            // Damping holds at 1 for the first half, then falls linearly to 0. At 75%,
            // 2*0.75-1=0.5, so damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float alpha = randomStart + speed * percentComplete;
            float x = Util.Noise.GetNoise(alpha, 0.0, 0.0) * 2.0f - 1.0f;
            float y = Util.Noise.GetNoise(0.0, alpha, 0.0) * 2.0f - 1.0f;

            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }
}
