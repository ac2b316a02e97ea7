/*
 * Sends a verification email on entry, then animates a Verifying label with cycling dots and
 * checks once per cycle whether the email is verified. Errors left in the shared Args are shown as
 * they appear. Once verified, it locks the launcher and moves on to fetching the user record. The
 * back button returns to authentication.
 */
using UnityEngine;

public class VerifyEmailState : State
{
    private readonly GameLauncher gameLauncher;
    private readonly VerifyEmailMenu menu;

    private float timer = 0.0f;
    /// <summary>
    /// Not reset on entry, so the dot animation continues from where it last stopped.
    /// </summary>
    private int tickState = 0;
    private const float TickRate = 0.5f;

    public VerifyEmailState(GameLauncher gameLauncher, VerifyEmailMenu menu)
    {
        menu.backButton.OnButtonRelease += () => TransitionTo<AuthenticationState>();
        this.gameLauncher = gameLauncher;
        this.menu = menu;
    }

    public override void OnStateEnter()
    {
        menu.gameObject.SetActive(true);
        FirebaseSystem.SendVerificationEmail(stateMachine);
        timer = 0.0f;
    }

    public override void OnStateExit()
    {
        menu.gameObject.SetActive(false);
    }

    public override void Update(float deltaTime)
    {
        // Show errors
        if (stateMachine.Args.ContainsKey("Error"))
        {
            menu.ShowStatus((string)stateMachine.Args["Error"]);
            stateMachine.Args.Remove("Error");
        }

        // Update text
        timer += Time.deltaTime;
        if (timer >= TickRate)
        {
            // Subtracting keeps any overshoot, so ticks stay on a 0.5 s rhythm.
            timer -= TickRate;

            // Cycles 0, 1, 2, 3, 0, so the check under case 0 runs every fourth tick, about every
            // 2 seconds.
            tickState = (tickState + 1) % 4;
            switch (tickState)
            {
                case 0:
                    menu.ShowVerifyingText("Verifying");

                    if (FirebaseSystem.IsUserEmailVerified())
                    {
                        gameLauncher.Lock();
                        TransitionTo<GetJellyUserState>();
                    }
                    break;
                case 1:
                    menu.ShowVerifyingText("Verifying.");
                    break;
                case 2:
                    menu.ShowVerifyingText("Verifying..");
                    break;
                case 3:
                    menu.ShowVerifyingText("Verifying...");
                    break;
                default:
                    break;
            }
        }
    }
}
