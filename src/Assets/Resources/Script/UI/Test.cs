using UnityEngine;

/// <summary>
/// Its only shown effect is a log line and starting the "zoulu" animation when a state is entered.
/// </summary>
public class Test : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log(animator);

        // The Animator's GameObject must carry an HCharacterController, or this throws.
        animator.GetComponent<HCharacterController>().PlayAnimation("zoulu");
    }
    
}
