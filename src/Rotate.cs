// The game's spinner component: turns its transform around z while doRotate is set.
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public bool doRotate;
    public float speed = 360f;

    void Update()
    {
        if (doRotate) transform.localEulerAngles += new Vector3(0, 0, -speed * Time.deltaTime);
    }
}
