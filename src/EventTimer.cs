/*
 * Invokes _event in LateUpdate once more than timer seconds have passed since start or the last
 * resetTimer; the other public methods serve as targets for such events.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventTimer : MonoBehaviour
{
    public float timer;
    public UnityEvent _event;
    private float t = 0;

    void LateUpdate()
    {
        t += Time.deltaTime;
        // Fires again on every frame after the threshold until resetTimer sets t back to 0.
        if(timer < t)
        {
            _event.Invoke();
        }
    }

    public void resetTimer()
    {
        t = 0;
    }

    public void destroyGameObject(GameObject go)
    {
        Destroy(go);
    }

    public void resetLine(LineRenderer line)
    {
        line.SetPosition(1,Vector3.zero);
    }

    public void selfDestroy(float time)
    {
        Destroy(gameObject, time);
    }
}
