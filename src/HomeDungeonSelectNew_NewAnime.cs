/*
 * Repeats a grow-and-fade pulse. Each cycle keeps the object hidden for animeInterval seconds,
 * then over animeTime seconds scales it up by scaleAdd and fades its alpha from 1 to 0.
 */
using UnityEngine;

public class HomeDungeonSelectNew_NewAnime : MonoBehaviour
{
    float fTime;
    public float animeInterval;

    public float scaleAdd = 0.8f;

    public float animeTime = 1f;

    void Start()
    {
        // Starting negative makes the first cycle begin with the hidden wait.
        fTime = -animeInterval;
        if ( gameObject.GetComponent<Renderer>( ) != null )
        {
            gameObject.GetComponent<Renderer>( ).enabled = false;

        }
    }
    void Update()
    {
        fTime += Time.deltaTime;
        // With animeTime 0.35 and interval 2, fTime runs from -2 to 0 while hidden and from 0 to
        // 0.35 while visible, then drops by 2.35 back to about -2.
        while ( fTime > animeTime )
        {
            fTime -= ( animeTime + animeInterval );
        }

        if ( fTime > 0f )
        {
            float fRate = fTime / animeTime;
            float fScale = 1f + fRate * scaleAdd;
            float fAlpha = 1f - fRate;

            transform.localScale = new Vector3( fScale, fScale, 1f );
            gameObject.SetObjectColor( new Color( 1f, 1f, 1f, fAlpha ) );

            if ( gameObject.GetComponent<Renderer>( ) != null )
            {
                gameObject.GetComponent<Renderer>( ).enabled = true;

            }
        }
        else
        {
            gameObject.SetObjectColor( new Color( 1f, 1f, 1f, 0f ) );
            if ( gameObject.GetComponent<Renderer>( ) != null )
            {
                gameObject.GetComponent<Renderer>( ).enabled = false;

            }
        }
    }
}
