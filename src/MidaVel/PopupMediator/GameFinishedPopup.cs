/*
 * On show, triggers the "Win" animation, plays the win sound, restarts the confetti and fades the
 * in-game loop music out over 0.5. Hide sends "Reset" so the animator starts clean next time.
 */
using MidaVel.PopupMediator;
using UnityEngine;
 
namespace MidaVel.PopupMediator
{
  public class GameFinishedPopup : Popup
  {
    [SerializeField] private Animator perAnim;
    [SerializeField] private ParticleSystem confettiParticles;
    public override void Show(object viewObject)
    {
      base.Show(viewObject);

      perAnim.SetTrigger("Win");
        SoundManager.Instance.PlaySound("GameWon");
        // Stopping before Play makes the confetti restart from the beginning, even if it is still
        // running from an earlier Show.
        confettiParticles.Stop();
        confettiParticles.Play();
        SoundManager.Instance.StopMusic("IngameLoop", 0.5f);
    }

    public override void Hide()
    {
      base.Hide();
      perAnim.SetTrigger("Reset");
    }
  }
}
