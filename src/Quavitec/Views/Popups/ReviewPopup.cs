/*
 * Asks the player for a star rating. Each Show hides the star animators and rebinds the actions.
 * "Don't rate" closes the popup, while close and remind-me push the stored prompt level up by 10
 * before closing. Star n starts AnimateStars(n), which reveals n stars one by one. After that, 4
 * or 5 stars open googleURL and 1 to 3 stars open ReviewTextPopup.
 */
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavitec.Views.Popups
{
  public class ReviewPopup : Popup
  {
    [SerializeField] protected PopupButton dontRate;
    [SerializeField] protected PopupButton remindMe;
    [SerializeField] protected PopupButton closeButton;
    [SerializeField] protected PopupButton [] stars;
	[SerializeField] protected Animator[] starAnimators;

    public string googleURL;
    public string appleURL;
	
    public override void Show(object viewObject)
    {
      base.Show(viewObject);

	  // Resets the stars hidden, so a rating from an earlier Show is not still visible.
	  for (int i = 0; i < starAnimators.Length; i++)
	  {
        starAnimators[i].gameObject.SetActive(false);
	  }

      availableActions[dontRate.uiAction] = o => OnCloseClick();
      availableActions[closeButton.uiAction] = o => RemindMeClicked();
      availableActions[remindMe.uiAction] = o => RemindMeClicked();

      // Needs at least five entries in stars. For a rating of n, starAnimators needs at least n
      // entries.
      availableActions[ stars[ 0 ].uiAction ] = o => RatePressed( 1 );
      availableActions[ stars[ 1 ].uiAction ] = o => RatePressed( 2 );
      availableActions[ stars[ 2 ].uiAction ] = o => RatePressed( 3 );
      availableActions[ stars[ 3 ].uiAction ] = o => RatePressed( 4 );
      availableActions[ stars[ 4 ].uiAction ] = o => RatePressed( 5 );
    }

    private void RemindMeClicked() {
      // Adds 10 to the stored level. With nothing stored, the default 11 gives 21; the next press
      // gives 31.
      PVStorage.SetInt( "Quavitec.RateUsLevel", PVStorage.GetInt( "Quavitec.RateUsLevel", 11 ) + 10 );
      OnCloseClick();
    }

    private void RatePressed(int rating)
    {
      StartCoroutine( AnimateStars( rating ) );
      
    }

    private void RateMe()
    {      
      Application.OpenURL( googleURL );
    }

    IEnumerator AnimateStars(int rating)
    {
      for(int i = 0; i < rating; i++)
      {
        starAnimators[i].gameObject.SetActive(true);
		starAnimators[i].SetTrigger("Popup");
        // Each star waits 0.15 s after it appears. With 5 stars that is 0.75 s, plus the 0.5 s
        // below, so about 1.25 s passes before the follow-up step.
        yield return new WaitForSeconds( 0.15f );
	  }
      yield return new WaitForSeconds( 0.5f );
      if( rating > 3 ) RateMe();
      else PopupUtility.OpenPopup( "ReviewTextPopup" );
      
    }

  }
}
