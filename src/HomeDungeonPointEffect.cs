/*
 * Pulses an object's scale around a base size chosen by its clear state, starting each instance at
 * a random phase so instances do not pulse in step.
 */
using UnityEngine;

public class HomeDungeonPointEffect : MonoBehaviour
{
    float fTime;
    public float timeCycle = 2f;
    public float cycleAdd = 0.2f;
    public float timePow = 2f;
    public float timeAdd = 0.2f;

    public bool isCleard { get; set; }
    public bool isRankSCleard { get; set; }

    void Awake()
    {
        fTime = GameMath.randF() * timeCycle;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        fTime += Time.deltaTime;
        while ( fTime > timeCycle )
        {
            fTime -= timeCycle;
        }

        {
            // With cycleAdd 0.2 the sine term gives 0.8 to 1.2, so cleared points scale between
            // 0.36 and 0.54 and uncleared ones between 0.6 and 0.9.
            float fRate = 1f + Mathf.Sin( fTime / timeCycle * Mathf.PI * 2f ) * cycleAdd;
            if ( isRankSCleard )
            {
                fRate *= 0.45f;
            }
            else if ( isCleard )
            {
                fRate *= 0.45f;
            }
            else
            {
                fRate *= 0.75f;
            }

            transform.localScale = new Vector3( fRate, fRate, 1f );
        }
    }
}
