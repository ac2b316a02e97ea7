/*
 * Fires an animator trigger once, on the first Process call, then reports completion only when
 * outside code sets IsAnimationFinished; the started flag keeps repeated calls from re-firing the
 * trigger.
 */
using UnityEngine;

public class AnimatorTriggerActivity : Activity
{
    private readonly Animator animator;
    private readonly string triggerName;
    private bool isAnimationStarted = false;

    public AnimatorTriggerActivity(Animator animator, string triggerName)
    {
        this.animator = animator;
        this.triggerName = triggerName;
    }

    public bool IsAnimationFinished { get; set; }

    public bool Process()
    {
        if (!isAnimationStarted)
        {
            isAnimationStarted = true;
            animator.SetTrigger(triggerName);
        }

        return IsAnimationFinished;
    }
}
