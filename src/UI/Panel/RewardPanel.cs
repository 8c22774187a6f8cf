/*
 * Shows a list of reward ids. Show activates one grid child per id, passes it the id, and creates
 * a bubble from each id's config. UpdateFrame then reveals the labels one by one and plays a pop
 * sound per id, plus a final sound after the last one. The grid must have at least as many
 * children as ids.
 */
using UnityEngine;
using Valvara.Manager;

namespace Valvara.UI
{
    public class RewardPanel : UIPanel
    {
        public Transform grid;

        /// <summary>
        /// Reveal counter in label units: label i is shown once time reaches i + 1.
        /// </summary>
        private float time;

        private string[] ids;
        
        private float musicTime;
        
        /// <summary>
        /// Counts pop sounds already played, from 0 up to ids.Length.
        /// </summary>
        private float musicIndex;

        public void Show(params string[] ids)
        {
            this.ids = ids;
            time = 0;
            base.Show();

            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }

            for (int i = 0; i < ids.Length; i++)
            {
                grid.GetChild(i).gameObject.SetActive(true);
                grid.GetChild(i).GetComponent<RewardLabel>().Show(ids[i]);

                var config = TabelManager.Instance.GetConfig(ids[i]);

                BubbleManager.CurrentInstance.Creat(config);
            }

            musicTime = 0;
            musicIndex = 0;
        }

        public override void UpdateFrame(float timeStep)
        {
            if (IsShowing)
            {
                // Grows by 5 per second. After 0.5 s, time is 2.5, so labels 0 and 1 are shown and
                // the rest stay hidden.
                time += timeStep * 5;
                for (int i = 0; i < Mathf.Min((int)time, ids.Length); i++)
                {
                    grid.GetChild(i).GetComponent<RewardLabel>().Show(true);
                }

                // The bound equals ids.Length, so every label from (int)time onward is hidden.
                for (int i = (int)time; i < Mathf.Min(ids.Length, ids.Length); i++)
                {
                    grid.GetChild(i).GetComponent<RewardLabel>().Show(false);
                }

                if (musicIndex < ids.Length)
                {
                    // Waits until 0.2 s have built up, then plays one pop on the next frame and
                    // restarts the wait.
                    if (musicTime < 0.2f)
                    {
                        musicTime += timeStep;
                    }
                    else
                    {
                        musicTime = 0;
                        musicIndex += 1;
                        AudioManager.Instance.Play(MusicManager.Instance.GetSound("paopao"));
                        // The last pop and "newitem" play on the same frame. With 3 ids, that
                        // frame is the third pop.
                        if (musicIndex == ids.Length)
                        {
                            AudioManager.Instance.Play(MusicManager.Instance.GetSound("newitem"));
                        }
                    }
                }
            }
        }
    }
}
