/*
 * A networked zone whose position and x/y scale the server interpolates from the last values to
 * new targets over timeToShrink seconds after shrinkZone. Every instance spins by rotation each
 * frame, but only the server moves and scales it.
 */
using UnityEngine;
using Mirror;

public class zone : NetworkBehaviour
{

    public float timeToShrink = 30;




    [SyncVar]  public bool started = false;
    public float lastRadius;

    public Vector3 lastPosition;
    public Vector3 curPosition;
    public float curRadius;
    public float t;
    public bool shrinking;
    public Vector3 rotation;

    // Start is called before the first frame update
    void Start()
    {
        lastPosition = transform.position ;
        curRadius = transform.localScale.x ;

        // Setting t to timeToShrink marks the shrink as finished, so nothing moves until
        // shrinkZone resets t.
        t = timeToShrink;

        curPosition = transform.position;
        curRadius = transform.localScale.x;

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate( rotation );


        if (!isServer)
            return;


        if(t < timeToShrink)
        {
            t += Time.deltaTime ;
            // Linear interpolation: at t = timeToShrink / 2 the zone sits halfway between
            // lastPosition and curPosition.
            transform.position = lastPosition - ( lastPosition - curPosition ) * ( t / timeToShrink );
            float rad = lastRadius - ( lastRadius - curRadius ) * ( t / timeToShrink );
            transform.localScale = new Vector3( rad, rad , transform.localScale.z);
            shrinking = true;
        }
        else
        {
            shrinking = false;
        }

    }


    public void shrinkZone()
    {
        if (isServer)
        {
            lastRadius = curRadius;
            lastPosition = transform.position;

            // Radius 300 becomes 200, and the new center moves by up to 200 / 3 in x and z.
            curRadius = curRadius / 3 * 2;
            curPosition += new Vector3(UnityEngine.Random.insideUnitSphere.x, 0, UnityEngine.Random.insideUnitSphere.z) * (curRadius / 3) ;
            t = 0;
        }

    }
}
