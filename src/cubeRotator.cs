/*
 * Randomizes a block's look once: a random multiple of 90 degrees on each axis, a texture offset
 * of 0, 0.25, 0.5 or 0.75, and a brightness boost from its position.
 */
using UnityEngine;

public class cubeRotator : MonoBehaviour
{
    void Start()
    {

        transform.rotation = Quaternion.Euler(new Vector3(90 * Random.Range(0, 4), 90 * Random.Range(0, 4), 90 * Random.Range(0, 4)));
        Material mat = GetComponent<MeshRenderer>().material;
        float offset = Random.Range(0, 4) * 0.25f;
        mat.SetTextureOffset("_MainTex", new Vector2(offset, offset));

        Color color = mat.GetColor("_Color");
        float colorOffset = 0;
        // At x 7, z 3: 7 % 5 gives 2, so 0.2, and 3 % 2 gives 1, so 0.2, brightening each channel
        // by 0.4.
        colorOffset += transform.position.x % 5 * 0.1f;
        colorOffset += transform.position.z % 2 * 0.2f;

        color.r += colorOffset;
        color.g += colorOffset;
        color.b += colorOffset;

        mat.SetColor("_Color", color);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
