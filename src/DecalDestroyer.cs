/*
 * Destroys its GameObject lifeTime seconds after it starts, using Start as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5.0f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
}
