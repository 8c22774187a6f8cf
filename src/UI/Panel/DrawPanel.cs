/*
 * A gacha panel with two draw pools chosen by a pair of toggles: toggle 0 costs food and toggle 1
 * costs diamonds. Refresh shows the machine art, the icons and the prices for the selected pool.
 * Button1 and Button10 check the currency, deduct the cost, roll weighted rewards from the pool's
 * DrawConfig, and pass the results to RewardPanel. Food draws also increase
 * GameDataManager.drawCount, and the food price is computed from that count.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;
using Valvara.Util;

namespace Valvara.UI
{
    public class DrawPanel : UIPanel
    {
        public TMP_Text nameLabel;

        /// <summary>
        /// Index 0 is the food icon and index 1 is the diamond icon.
        /// </summary>
        public Sprite[] sprites;

        public GameObject lockLabel;

        /// <summary>
        /// The two objects in machine1 are shown for the food pool, and the two in machine2 for the
        /// diamond pool.
        /// </summary>
        public GameObject[] machine1;

        public GameObject[] machine2;

        public Image[] iconLabels;

        public TMP_Text[] labels;

        public Toggle[] toggles;

        protected override void Init()
        {
            base.Init();

            // The panel starts on the food pool; SetIsOnWithoutNotify sets this default without
            // firing the toggles' change events.
            toggles[0].SetIsOnWithoutNotify(true);
            toggles[1].SetIsOnWithoutNotify(false);
        }

        public override void Show()
        {
            base.Show();
            // The diamond pool can be selected only when TreeLV is at least 2; otherwise the lock
            // label is shown.
            toggles[1].interactable = BuildingManager.CurrentInstance.TreeLV >= 2;
            lockLabel.SetActive(!toggles[1].interactable);
        }

        protected override void Refresh()
        {
            base.Refresh();
            if (toggles[0].isOn)
            {
                nameLabel.text = StringList.Get("Raffle1");

                machine1[0].SetActive(true);
                machine1[1].SetActive(true);
                machine2[0].SetActive(false);
                machine2[1].SetActive(false);

                var singleDraw = DefDatabase<DrawConfig>.GetNamed("draw_1");
                var tenDraw = DefDatabase<DrawConfig>.GetNamed("draw_2");

                iconLabels[0].sprite = sprites[0];
                iconLabels[1].sprite = sprites[0];
                // Food prices are not fixed. They come from Formula using the running drawCount,
                // so they can change after each food draw.
                labels[0].text = Formula.Draw01(GameDataManager.CurrentInstance.drawCount).ToString();
                labels[1].text = Formula.Draw10(GameDataManager.CurrentInstance.drawCount).ToString();
            }
            else
            {
                nameLabel.text = StringList.Get("Raffle2");

                machine1[0].SetActive(false);
                machine1[1].SetActive(false);
                machine2[0].SetActive(true);
                machine2[1].SetActive(true);

                var singleDraw = DefDatabase<DrawConfig>.GetNamed("draw_3");
                var tenDraw = DefDatabase<DrawConfig>.GetNamed("draw_4");

                iconLabels[0].sprite = sprites[1];
                iconLabels[1].sprite = sprites[1];
                // Diamond prices are read directly from the draw_3 and draw_4 configs.
                labels[0].text = singleDraw.diamond.ToString();
                labels[1].text = tenDraw.diamond.ToString();
            }
        }
        /// <summary>
        /// 单抽
        /// </summary>
        public void Button1()
        {
            var reward = "";
            if (toggles[0].isOn)
            {
                var draw = DefDatabase<DrawConfig>.GetNamed("draw_1");
                // The food cost is checked before anything is deducted, so a failed check leaves
                // food, drawCount and the panel unchanged.
                int foodCount = Formula.Draw01(GameDataManager.CurrentInstance.drawCount);
                if (foodCount > GameDataManager.CurrentInstance.food)
                {
                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoFood"));
                    return;
                }
                GameDataManager.CurrentInstance.AddFood(-foodCount);
                reward = GetRewardId(draw.reward);
            }
            else
            {
                var draw = DefDatabase<DrawConfig>.GetNamed("draw_3");
                if (draw.diamond > GameDataManager.CurrentInstance.diamond)
                {
                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoDiamond"));
                    return;
                }
                GameDataManager.CurrentInstance.AddDiamond(-draw.diamond);
                reward = GetRewardId(draw.reward);
            }
            // Only food draws raise drawCount, and they raise it by 1 here; diamond draws do not
            // change the food price.
            if (toggles[0].isOn)
                GameDataManager.CurrentInstance.drawCount++;

            // Refresh runs after drawCount has changed, so the labels show the price of the next
            // draw.
            Refresh();
            UIManager.Instance.GetPanel<RewardPanel>().Show(new string[] { reward });
        }
        /// <summary>
        /// 十连抽
        /// </summary>
        public void Button10()
        {
            // All ten rewards are rolled from the ten-draw config, after a single deduction of the
            // ten-draw price.
            var rewards = new string[10];
            if (toggles[0].isOn)
            {
                var draw = DefDatabase<DrawConfig>.GetNamed("draw_2");
                int foodCount = Formula.Draw10(GameDataManager.CurrentInstance.drawCount);
                if (foodCount > GameDataManager.CurrentInstance.food)
                {
                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoFood"));
                    return;
                }
                GameDataManager.CurrentInstance.AddFood(-foodCount);
                for (int i = 0; i < 10; i++)
                {
                    rewards[i] = GetRewardId(draw.reward);
                }
            }
            else
            {
                var draw = DefDatabase<DrawConfig>.GetNamed("draw_4");
                if (draw.diamond > GameDataManager.CurrentInstance.diamond)
                {
                    UIManager.Instance.GetPanel<GameMessagePanel>().Show(StringList.Get("NoDiamond"));
                    return;
                }
                GameDataManager.CurrentInstance.AddDiamond(-draw.diamond);
                for (int i = 0; i < 10; i++)
                {
                    rewards[i] = GetRewardId(draw.reward);
                }
            }
            // A food ten-draw adds 10 to drawCount, the same amount as ten single draws.
            if(toggles[0].isOn)
                GameDataManager.CurrentInstance.drawCount+=10;

            Refresh();
            UIManager.Instance.GetPanel<RewardPanel>().Show(rewards);
        }

        /// <summary>
        /// Picks an id by weighted random choice. For counts [3, 5, 2] the total is 10 and the roll
        /// is an integer from 0 to 9; a roll of 4 is not below 3, so it becomes 1, which is below
        /// 5, and the second id is returned.
        /// </summary>
        private string GetRewardId(IDCount[] iDCounts)
        {
            var maxCount = 0;
            foreach (var item in iDCounts)
            {
                maxCount += item.count;
            }

            // With integer arguments Random.Range excludes the maximum, so every roll falls inside
            // some entry's range.
            var roll = UnityEngine.Random.Range(0, maxCount);

            foreach (var item in iDCounts)
            {
                if (roll < item.count)
                    return item.id;
                roll -= item.count;
            }
            // This is reached only when the table is empty or all weights are zero, so there is
            // nothing to pick.
            return null;
        }
    }
}
