/*
 * Keeps a set of unlocked hint keys. A new game seeds "hint_tree", AddKey adds keys without
 * duplicates, and HaveKey checks them. When the saved list can't be read, or comes out empty, the
 * keys are rebuilt from the static buildings that have a level above 0.
 */
using System.Collections.Generic;
using System.Xml;

namespace Valvara.Manager
{

    /// <summary>
    /// 提示管理器
    /// </summary>
    public class HintManager : TransientSingleton<HintManager>
    {
        #region 变量
        private List<string> keys = new List<string>();
        #endregion

        #region 状态机

        #endregion
        #region 功能
        public void NewGame()
        {
            keys.Add("hint_tree");
        }

        public void AddKey(string id)
        {
            if (!keys.Contains(id))
            {
                keys.Add(id);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            keys.Clear();
        }
        /// <summary>
        /// A failed read is caught, and keys are instead derived from built static buildings as
        /// "hint_" plus their type. This depends on BuildingManager having already read its own
        /// data.
        /// </summary>
        public void Serialize(XmlElement rootData)
        {
            try
            {
                Scribe.SerializeList(rootData, "keys", ref keys);
            }
            catch
            {
                foreach (var item in TransientSingleton<BuildingManager>.CurrentInstance.StaticBuildings)
                {
                    if (item.level > 0)
                    {
                        AddKey("hint_" + item.GetConfig<StaticBuildingConfig>().type);
                    }
                }


            }

            // This also runs when a save or read leaves the list empty. It is not reached again
            // after a catch that already added keys.
            if (keys.Count == 0)
            {
                foreach (var item in TransientSingleton<BuildingManager>.CurrentInstance.StaticBuildings)
                {
                    if (item.level > 0)
                    {
                        AddKey("hint_" + item.GetConfig<StaticBuildingConfig>().type);
                    }
                }
            }
        }

        public bool HaveKey(string id)
        {
            return keys.Contains(id);
        }

        #endregion
    }
}
