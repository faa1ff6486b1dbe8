/*
 * Once died is called, the camera moves and turns linearly from its pose at that moment toward a
 * position offset from it and a fixed final rotation. At the same time it drains the
 * colour-grading saturation, all over timeToTake seconds. When the time is up it removes this
 * component.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
public class deathCam : MonoBehaviour
{
    public Transform playerTarget;
    public Vector3 startPos;
    public Vector3 startRotation;
    public Vector3 targetPosition;
    public Vector3 finalRotation;
    public float timeToTake = 5;
    private float t;
    public bool started;
    public PostProcessVolume volume;
    private float startSaturation;
    private ColorGrading colorGradings;
    void Start(){
        volume.profile.TryGetSettings<ColorGrading>(out colorGradings);
        startSaturation = colorGradings.saturation;
    }
    public void died(){
        started = true;
        startPos = transform.position;
        startRotation = transform.eulerAngles;
    }
    public void died(Transform target){
        playerTarget = target;
        started = true;
        startPos = transform.position;
        startRotation = transform.eulerAngles;
    }
    // Update is called once per frame
    void Update()
    {
        if(started){
            // t/timeToTake runs from 0 up to 1 and can go slightly past it. The final frame can
            // therefore overshoot the target pose a little before the component is removed.
            transform.eulerAngles = startRotation - (startRotation - finalRotation)*(t/timeToTake);
            Vector3 targetPos = startPos + targetPosition;
            transform.position = startPos - (startPos - targetPos)*(t/timeToTake);
            // Saturation runs from its starting value down to -100. For example, a start of 0 at
            // half of timeToTake gives -50.
            colorGradings.saturation.value = startSaturation - (startSaturation + 100)*(t/timeToTake);
            if(t < timeToTake){
                t += Time.deltaTime;
            }else{
                // Destroy(this) removes only this component, so the camera keeps its final pose.
                Destroy(this);
            }
        }
    }
}
