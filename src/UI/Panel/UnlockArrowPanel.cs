/*
 * Draws two edge-of-screen arrows each frame: one toward the next unlockable map tile and one
 * toward the first building ready to be built. Both methods turn the target's UI position into a
 * rotation. When the target lies outside a rectangle inset 32 units from the screen edge, the
 * arrow is pinned to that rectangle's border; otherwise the arrow hides.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Valvara.Manager;

namespace Valvara.UI
{
    public class UnlockArrowPanel : UIPanel
    {
        public Image tileArrow;
        public Image buildingArrow;

        public override void UpdateFrame(float timeStep)
        {
            base.UpdateFrame(timeStep);

            TileArrow();
            BuildingArrow();
        }

        void TileArrow()
        {
            Transform unlockLabel = TransientSingleton<GlobalMapManager>.CurrentInstance.MainMap.GetCanUnlock();
            if (unlockLabel == null)
            {
                tileArrow.gameObject.SetActive(false);
                return;
            }

            Vector2 pos = Singleton<UIManager>.Instance.WorldToUIPoint(unlockLabel.position);

            Vector2 up = pos.normalized;

            // Vector2.Angle is unsigned, from 0 to 180, so targets on the left are mirrored to get
            // a clockwise angle from up: (-1,0) gives 90, which becomes 270.
            float angle = Vector2.Angle(pos, Vector2.up);
            if (Vector2.Dot(pos, Vector2.right) < 0)
            {
                //在左边
                angle = 360 - angle;
            }
            // Rotation z is 90 minus that angle, e.g. 0 for a target straight right, 90 for
            // straight up and -180 for straight left.
            tileArrow.transform.rotation = Quaternion.Euler(0, 0, 90 - angle);

            pos = up * pos.magnitude;

            // The half extents in UI units assume a 1080-high canvas and use integer division. At
            // 1920x1080 they are 960 and 540, and minus 32 they give 928 and 508. At 1366x768 the
            // half width is 683*1080/768, truncated to 960.
            if ((Mathf.Abs(pos.x) < (Screen.width / 2) * 1080 / Screen.height - 32) && (Mathf.Abs(pos.y) < (Screen.height / 2) * 1080 / Screen.height - 32))
            {
                tileArrow.gameObject.SetActive(false);
                return;
            }

            tileArrow.gameObject.SetActive(true);
            // This clamps to the same inset rectangle, so the arrow sits on its border.
            tileArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                Mathf.Clamp(pos.x, -(Screen.width / 2) * 1080 / Screen.height + 32, (Screen.width / 2) * 1080 / Screen.height - 32),
                Mathf.Clamp(pos.y, -(Screen.height / 2) * 1080 / Screen.height + 32, (Screen.height / 2) * 1080 / Screen.height - 32));
        }


        void BuildingArrow()
        {
            // Picks the first building in StaticBuildings order that is in Normal state, still at
            // level 0, and has AnimalManager.Point at or above its unlockBuild threshold.
            StaticBuilding building = TransientSingleton<BuildingManager>.CurrentInstance.StaticBuildings.Where(x => x.buildingState == BuildingState.Normal && x.level == 0 && TransientSingleton<AnimalManager>.CurrentInstance.Point >= x.GetConfig<StaticBuildingConfig>().unlockBuild).FirstOrDefault();
            if (building == null)
            {
                buildingArrow.gameObject.SetActive(false);
                return;
            }

            Vector2 pos = Singleton<UIManager>.Instance.WorldToUIPoint(building.model.transform.position);

            Vector2 up = pos.normalized;

            float angle = Vector2.Angle(pos, Vector2.up);
            if (Vector2.Dot(pos, Vector2.right) < 0)
            {
                //在左边
                angle = 360 - angle;
            }
            buildingArrow.transform.rotation = Quaternion.Euler(0, 0, 90 - angle);

            pos = up * pos.magnitude;

            if ((Mathf.Abs(pos.x) < (Screen.width / 2) * 1080 / Screen.height - 32) && (Mathf.Abs(pos.y) < (Screen.height / 2) * 1080 / Screen.height - 32))
            {
                buildingArrow.gameObject.SetActive(false);
                return;
            }

            buildingArrow.gameObject.SetActive(true);
            buildingArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                Mathf.Clamp(pos.x, -(Screen.width / 2) * 1080 / Screen.height + 32, (Screen.width / 2) * 1080 / Screen.height - 32),
                Mathf.Clamp(pos.y, -(Screen.height / 2) * 1080 / Screen.height + 32, (Screen.height / 2) * 1080 / Screen.height - 32));
        }
    }
}
