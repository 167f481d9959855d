using UnityEngine;

/// <summary>
/// Receives the logo animation's end event and passes it on to Starter.
/// </summary>
public class SplashLoader : MonoBehaviour
{
    public Starter started;

    /// <summary>
    /// Called by name from the animation, so renaming it breaks the link.
    /// </summary>
    public void AnimationFinished()
    {
        // Zove se kad se završi animacija loga, ovdje mi samo pozovemo još neke funckcije u nekoj drugoj klasi na tim objektu
        started.LogoAnimationFinishedCallAds();
    }
}
