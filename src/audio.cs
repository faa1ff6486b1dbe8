using UnityEngine;

/// <summary>
/// Plays a clip where the animated object stands each time the state is entered.
/// </summary>
public class audio : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state



    public AudioClip clip;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AudioSource.PlayClipAtPoint( clip , animator.transform.position );
  
    }
}
