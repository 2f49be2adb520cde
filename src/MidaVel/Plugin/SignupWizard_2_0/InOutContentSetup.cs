/*
 * Lists the content groups of one step and saves their original layout once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MidaVel.Plugin.SignupWizard_2_0 {
  public class InOutContentSetup : MonoBehaviour {

    [SerializeField]
    public InOutContentContainer[] pageGroups;

    private bool hasInit;

    internal void Init() {

      if (!hasInit) {

        // Groups containing any null object are dropped for good; this filtering and the saving of
        // the layout happen only on the first call.
        pageGroups = pageGroups.Where(o => o.groupObjects.All(go => go != null)).ToArray();

        foreach (InOutContentContainer pageGroup in pageGroups) {
          pageGroup.Init();
        }
      }
      hasInit = true;
    }
  }
}
