/*
 * Sets the main camera to a 9:16 portrait aspect ratio when the scene starts.
 */
using UnityEngine;

public class AspectRatioCamera : MonoBehaviour
{

	void Start()
	{

		Camera.main.aspect = 9f / 16f;
	}
}
