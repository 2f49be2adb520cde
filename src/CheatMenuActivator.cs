/*
 * Toggles a cheat menu instance under this object on a gesture of five or more touches, or
 * LeftShift held while C is pressed, and shows or hides a console button along with it. A latch
 * stops one gesture from toggling the menu again until a frame comes where the gesture is absent.
 */
using System.Collections;
using UnityEngine;

public class CheatMenuActivator : MonoBehaviour
{
	[SerializeField]
	protected GameObject CheatMenuPrefab;
	protected GameObject CheatMenuInstance;
    [SerializeField]
    protected GameObject ConsoleButton;
    /// <summary>
    /// Cleared after each toggle and set again on the first frame without the gesture, so five
    /// fingers held down for many frames toggle the menu once.
    /// </summary>
    private bool activationAvailable = true;
	
	private void Awake ()
	{
		Destroy (this.gameObject);
	}

	private void Update () 
	{
        if (UnityEngine.Input.touchCount>=5 || Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
        {
            if (activationAvailable)
            {
                if (CheatMenuInstance)
                {
                    Destroy(CheatMenuInstance.gameObject);
                    CheatMenuInstance = null;
                    ConsoleButton.SetActive(false);
                }
                else
                {
                    CheatMenuInstance = Instantiate(CheatMenuPrefab, transform);
                    FixLayout();
                    ConsoleButton.SetActive(true);
                }
                
                activationAvailable = false;
            }
            
        } else if (UnityEngine.Input.touchCount < 5 || !Input.GetKey(KeyCode.LeftShift) || !Input.GetKeyDown(KeyCode.C))
        {
            if (activationAvailable== false)
            {
                activationAvailable = true;
            }
        }
    }

	private void FixLayout ()
	{
		StartCoroutine(DeactivateAndActivate ());
	}

	private IEnumerator DeactivateAndActivate ()
	{
		// Zero scale keeps the new menu invisible while it is disabled one frame later; the frame
		// after that, it gets normal scale and is enabled again.
		CheatMenuInstance.transform.localScale = Vector3.zero;
		yield return null;
		CheatMenuInstance.SetActive (false);
		yield return null;
		CheatMenuInstance.transform.localScale = Vector3.one;
		CheatMenuInstance.SetActive (true);
	}
}
