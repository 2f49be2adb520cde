/*
 * Wraps each DecorationTemplate in a DefaultPolicyTrigger driven by that template's spawn curve
 * and builds a ProbabilityPolicy over them. CreatePolicy also activates every template.
 * SetTemplates only swaps the array, so the existing policy keeps its old templates until
 * CreatePolicy runs again.
 */
using MidaVel.GameTemplate.Probablity;
using System.Linq;
using UnityEngine;

namespace RalneLia.TowerBuildingGame.Decoration
{
    [System.Serializable]
    public class TemplateGroupProtocol
    {
        [SerializeField] ProbabilityPolicySettings policySettings;
        [SerializeField] DecorationTemplate[] templates;

        public ProbabilityPolicy<DecorationTemplate> policy;

        public void CreatePolicy()
        {
            foreach (var t in templates)
            {
                t.gameObject.SetActive(true);
            }
            var items = templates.Select(o => new DefaultPolicyTrigger<DecorationTemplate>()
            {
                target = o,
                probabilityCurve = o.DecorationTemplateSpawnCurve
            });
            policy = new ProbabilityPolicy<DecorationTemplate>(policySettings, items.ToArray());
        }

        public void SetTemplates(DecorationTemplate[] templates)
        {
            this.templates = templates;
        }
    }
}
