/*
 * Scrolls the main texture offset of the listed water and foam materials each frame: water drifts
 * along x when enabled and foam sways side to side on a sine wave. Both offsets start at zero and
 * are written to every listed material each frame, even when their flag is off.
 */
using UnityEngine;

public class WaterCutoutAnimation : MonoBehaviour
{
    public Material[] waterMaterials;
    public Material[] foamMaterials;

    [SerializeField]
    private bool offsetWaterTexture;
    [SerializeField]
    private Vector2 waterOffset;

    [SerializeField]
    private bool offsetFoamTexture;
    [SerializeField]
    private Vector2 foamOffset;

    [SerializeField]
    private float waterOffsetSpeed = 0.001f;
    [SerializeField]
    private float foamOffsetSpeed = 0.85f;
    [SerializeField]
    private float foamRangeOffset = 0.05f;

    // Use this for initialization
    void Start ()
	{
        waterOffset = Vector2.zero;
        foamOffset = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (offsetFoamTexture)
        {
            // Foam x stays within plus or minus foamRangeOffset, for example 0.05, with a period
            // of about 2π / 0.85 ≈ 7.4 seconds.
            foamOffset.x = Mathf.Sin(Time.time * foamOffsetSpeed) * foamRangeOffset;
        }

        if (offsetWaterTexture)
        {
            // The step is applied per frame, not per second, so the scroll speed depends on frame
            // rate.
            waterOffset.x -= waterOffsetSpeed;
            // Adding 1 keeps the offset between -1 and 0; a repeating texture looks the same after
            // a whole-unit shift.
            if (waterOffset.x < -1) 
                waterOffset.x = waterOffset.x + 1;
        }

	    for (int i = 0; i < waterMaterials.Length; i++)
	    {
	        waterMaterials[i].SetTextureOffset("_MainTex", waterOffset);
	    }
        
        for (int i = 0; i < foamMaterials.Length; i++)
	    {
	        foamMaterials[i].SetTextureOffset("_MainTex", foamOffset);
        }
	}
}
