/*
 * Scrolls the material's _Movement vector with elapsed time, one unit per loopDuration seconds.
 */
using UnityEngine;

public class Lava : MonoBehaviour
{
    Shader shader;

    float loopDuration = 1.0f;

    void Start()
    {

    }

    void Update()
    {
        float t = Time.time / loopDuration;

        float vertical = 0;

        renderer.material.SetVector("_Movement", new Vector4(t, vertical, 0, 0));
    }
}
