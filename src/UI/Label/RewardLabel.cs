/*
 * Shows a reward icon for an actor or animal config id and attaches a particle effect chosen by
 * quality.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class RewardLabel : UILabel
    {
        public GameObject grid;
        public Image iconLabel;
        public Transform effectGrid;

        public void Show(string id)
        {
            Config config = Singleton<TabelManager>.Instance.GetConfig(id);
            iconLabel.sprite = config.Icon;

            int quality = 0;
            if (config is ActorConfig)
            {
                quality = ((ActorConfig)config).quality;
            }
            else
            {
                quality = ((AnimalConfig)config).level;
            }
            // Destroy is deferred to the end of the frame, so childCount stays fixed and this
            // index loop removes every old effect.
            for (int i = 0; i < effectGrid.childCount; i++)
            {
                Destroy(effectGrid.GetChild(i).gameObject);
            }
            // Only quality 2 and up gets an effect; quality 3, for example, loads
            // Prefab/Particle/RewardEffect3, which is parented at the grid origin and scaled by
            // 120.
            if (quality > 1)
            {
                GameObject particle = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/RewardEffect" + quality);
                particle.transform.SetParent(effectGrid.transform);
                particle.transform.localPosition = Vector3.zero;
                particle.transform.localScale = Vector3.one * 120;
            }
        }

        public void Show(bool show)
        {
            grid.SetActive(show);
        }
    }
}
