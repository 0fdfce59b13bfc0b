/*
 * Scrolls the belt's texture and reports a steady per-frame push along the object's forward axis,
 * both scaled by Speed.
 */
using UnityEngine;

public class ConveyorBelt : ObjectBase
{
    public float Speed = 16;

    public Vector2 textureOffset;
    public override void Update()
    {
        // The texture moves at a sixth of Speed per second, so 16 scrolls about 2.67 units per
        // second.
        textureOffset += new Vector2(0, -Speed/6 * Time.deltaTime);
        GetComponent<Renderer>().materials[0].SetTextureOffset("_MainTex", textureOffset);
    }
    public override Vector3 GetCombinedMovement()
    {
        return transform.forward * Speed * Time.deltaTime;
    }
}
