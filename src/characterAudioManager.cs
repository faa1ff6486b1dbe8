/*
 * Plays a randomly chosen footstep clip on the required AudioSource whenever an animation event
 * calls playFootStep.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class characterAudioManager : MonoBehaviour
{

    [SerializeField]
    public AudioClip[] footSteps;



    public void playFootStep( AnimationEvent e)
    {
         GetComponent<AudioSource>().PlayOneShot(footSteps[UnityEngine.Random.Range(0, footSteps.Length)]);
    }

}
