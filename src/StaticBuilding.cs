/*
 * Models a placed building that moves through the Normal, Construction and Complete states and
 * rebuilds its scene objects to match. Level 0 is the unbuilt site: starting construction and
 * finishing it each replace the whole model with a dedicated prefab. At higher levels the normal
 * model stays, and an overlay (levelModel) shows the upgrade timer and then its finished state.
 * TickMin counts construction down and calls Complete. A click on a completed building opens the
 * level-up panel, and confirming it runs LevelUp, which switches to the next level's config and
 * replaces the model, keeping the old one under a mask for a short time.
 */
using System.Linq;
using System.Xml;
using TMPro;
using UnityEngine;
using Valvara.Manager;
using Valvara.UI;
using Valvara.Util;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace Valvara
{
    public class StaticBuilding : Model
    {
        public BuildingState buildingState;
        /// <summary>
        /// Seconds left before the first-level hint panel opens; counted down only while waitHint
        /// is set.
        /// </summary>
        private float waitHintTime;
        private bool waitHint;
        /// <summary>
        /// Construction time left; TickMin lowers it by one per call, and the timer label shows it.
        /// </summary>
        public int buildingTime;
        public int level;
        /// <summary>
        /// Overlay shown during an upgrade and after it finishes, at levels above 0.
        /// </summary>
        private GameObject levelModel;
        /// <summary>
        /// Mask made by the last LevelUp, holding the old model until that model is destroyed; the
        /// next LevelUp destroys it.
        /// </summary>
        private GameObject mask;
        public StaticBuilding()
        {
            
        }
        public StaticBuilding(Config config, Vector2 pos) : base(config, pos)
        {
         
        }

        /// <summary>
        /// Builds the scene object for the current buildingState. level is read from the config
        /// every time, so it matches the config's own level value. Level 0 uses the dedicated
        /// construction and complete prefabs; higher levels keep the normal model and add an
        /// overlay.
        /// </summary>
        protected override void CreatModel(Vector2 pos)
        {
            level = ((StaticBuildingConfig)config).level;
            switch (buildingState)
            {
                case BuildingState.Normal:
                    model = Object.Instantiate(GetConfig<StaticBuildingConfig>().Model,IdManager.CurrentInstance.ModelRoot);
                    // On the level-0 site the normal model carries an unlock label, which gets the
                    // required unlock value and this building.
                    if (level==0)
                    {
                        model.transform.Find("UnlockLabel").GetComponent<ThingCom_UnlockLabel>().lv=GetConfig<StaticBuildingConfig>().unlockBuild;
                        model.transform.Find("UnlockLabel").GetComponent<ThingCom_UnlockLabel>().actor=this;
                        model.transform.Find("UnlockLabel").GetComponent<ThingCom_UnlockLabel>().building=true;
                    }
                    
                    break;
                case BuildingState.Construction:
                    if (level==0)
                    {
                        model = Object.Instantiate(GetConfig<StaticBuildingConfig>().ConstructionModel, IdManager.CurrentInstance.ModelRoot);
                        model.transform.Find("qipao/time").GetChild(0).GetComponent<TMP_Text>().text = buildingTime.ToString();
                    }
                    else
                    {
                        model = Object.Instantiate(GetConfig<StaticBuildingConfig>().Model, IdManager.CurrentInstance.ModelRoot);
                        // The upgrade overlay is a child of the model and is centred on it, so it
                        // moves with the model.
                        levelModel=UnityEngine.Object.Instantiate(GetConfig<StaticBuildingConfig>().LevelUpModel,model.transform);
                        levelModel.transform.localPosition=Vector3.zero;
                        levelModel.GetComponent<ThingCom_Building>().actor=this;
                    }
                    break;
                case BuildingState.Complete:
                    if (level==0)
                    {
                        model = Object.Instantiate(GetConfig<StaticBuildingConfig>().CompleteModel, IdManager.CurrentInstance.ModelRoot);
                    }
                    else
                    {
                        model = Object.Instantiate(GetConfig<StaticBuildingConfig>().Model, IdManager.CurrentInstance.ModelRoot);
                        // The finished-upgrade overlay sits under the model root instead and is
                        // placed at the same position.
                        levelModel=UnityEngine.Object.Instantiate(GetConfig<StaticBuildingConfig>().LevelUpCompleteModel,IdManager.CurrentInstance.ModelRoot);
                        levelModel.transform.position = pos;
                        levelModel.GetComponent<ThingCom_Building>().actor=this;
                    }
                    // Each time the model is built in the Complete state, this config is passed to
                    // the building achievement task.
                    AchievementManager.CurrentInstance.TaskAddByType<Achievement_Building>(GetConfig<StaticBuildingConfig>());
                    break;
                default:
                    Debug.Log(buildingState);
                    break;
            }

            // The ThingCom_Building on whichever model was chosen is bound to this building.
            model.transform.position = pos;
            model.GetComponent<ThingCom_Building>().Init(this);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            switch (buildingState)
            {
                case BuildingState.Normal:
                    if (level==0)
                    {
                        // The bubble is visible only while the animal manager's Point is at least
                        // unlockBuild.
                        model.transform.Find("qipao").gameObject.SetActive(AnimalManager.CurrentInstance.Point >= GetConfig<StaticBuildingConfig>().unlockBuild);
                    }
                    if (waitHint)
                    {
                        // While time is left, the method returns early. Once the time runs out,
                        // the hint for this building type opens once and waitHint is cleared. With
                        // 6.5 seconds and 0.5-second frames, it opens on the fourteenth frame.
                        if (waitHintTime>0)
                        {
                            waitHintTime -= deltaTime;
                            return;
                        }

                        waitHint = false;
                        Singleton<UIManager>.Instance.GetPanel<HintPanel>().Show("hint_"+GetConfig<StaticBuildingConfig>().type);
                    }

                    break;
                case BuildingState.Construction:
                   
                    // At level 0 the timer label is on the construction model; at other levels it
                    // is on the overlay.
                    if (level==0)
                    {
                        model.transform.Find("qipao/time").GetChild(0).GetComponent<TMP_Text>().text = TimeManager.Date2StringShort(buildingTime);
                    }
                    else
                    {
                        levelModel.transform.Find("time").GetChild(0).GetComponent<TMP_Text>().text = TimeManager.Date2StringShort(buildingTime);
                    }
                    break;
            }
        }

        public StaticBuildingConfig NextConfig
        {
            get
            {
                // The configs for this building type are indexed by level, so the next one is at
                // level + 1. For example, with three configs, level 1 gives configs[2] and level 2
                // gives null.
                var configs = TransientSingleton<BuildingManager>.CurrentInstance
                    .keyValuePairs[GetConfig<StaticBuildingConfig>().type];
                if (level+1<configs.Count)
                {
                    return configs[level + 1];
                }

                return null;
            }
        }

        public void LevelUp()
        {
            // Only the first level-up sets the hint timer, 6.5 seconds ahead.
            if (level==0)
            {
                waitHint = true;
                waitHintTime = 6.5f;
            }
            buildingState = BuildingState.Normal;
            if (mask!=null)
            {
                Object.Destroy(mask);
            }
            // NextConfig reads the current level, so it has to be taken before level is raised.
            config=NextConfig;
            level += 1;
            switch (GetConfig<StaticBuildingConfig>().type)
            {
                case "itemshop":
                    TransientSingleton<ShopManager>.CurrentInstance.Refresh();
                    break;
                case "buildshop":
                    TransientSingleton<BuildingShopManager>.CurrentInstance.Refresh();
                    break;
            }

            // For a tree the old model is simply destroyed. Other buildings keep it for 3 seconds
            // under a new mask sized to the config's scale. Its sprites draw only inside the mask
            // and the new model's sprites only outside, so the two are not drawn in the same
            // place.
            var pos = model.transform.position;
            if (GetConfig<StaticBuildingConfig>()!=null && GetConfig<StaticBuildingConfig>().type.Equals("tree"))
            {
                Object.Destroy(model);
            }
            else
            {
                UnityEngine.Object.Destroy(levelModel);
                var go = model;
                go.GetComponent<ThingCom_Building>().Close();
                UnityEngine.Object.Destroy(go.GetComponent<ThingCom>());
                foreach (var spriteRenderer in go.GetComponentsInChildren<SpriteRenderer>())
                {
                    spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                }
                mask = Object.Instantiate(ResourceUtil.Load<GameObject>("Prefab/Build/Building_Mask"), IdManager.CurrentInstance.ModelRoot);
                mask.transform.position = pos;
                mask.transform.localScale =new Vector3(GetConfig<StaticBuildingConfig>().scale.x,GetConfig<StaticBuildingConfig>().scale.y,1);
                Object.Destroy(go,3);
                go.transform.SetParent(mask.transform);
                    
            }
            // The new model comes from the new config and goes under the mask when there is one.
            model = Object.Instantiate(GetConfig<StaticBuildingConfig>().Model, IdManager.CurrentInstance.ModelRoot);
            if (mask!=null)
            {
                model.transform.SetParent(mask.transform);
            }
            if (!GetConfig<StaticBuildingConfig>().type.Equals("tree"))
            {
                foreach (var spriteRenderer in model.GetComponentsInChildren<SpriteRenderer>())
                {
                    spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
                }
            }
            // The new model's Animator plays Actor_Q_Later, its component is bound to this
            // building, and its effect object is switched on if it has one.
            model.transform.Find("Model").GetComponent<Animator>().Play("Actor_Q_Later");
            model.GetComponent<ThingCom_Building>().actor = this;
            model.transform.position = pos;
            if (model.GetComponent<ThingCom_Building>().effect!=null)
            {
                model.GetComponent<ThingCom_Building>().effect.SetActive(true);
            }
            // A port config with a positive unlock value unlocks trade ports when the building
            // levels up.
            if (GetConfig<StaticBuildingConfig>().type.Equals("port") && GetConfig<StaticBuildingConfig>().unlock>0)
            {
                TransientSingleton<TardePortManager>.CurrentInstance.Unlock(GetConfig<StaticBuildingConfig>().unlock);
            }
        }


        /// <summary>
        /// Lowers the timer by one per call during construction. The call after buildingTime
        /// reaches 0 completes the building, so a time of 2 completes on the third call; after that
        /// the state is no longer Construction.
        /// </summary>
        public void TickMin()
        {
            if (buildingState==BuildingState.Construction)
                if (buildingTime>0)
                {
                    buildingTime -= 1;
                }
                else
                {
                    Complete();
                }
        }

        /// <summary>
        /// Only a completed building reacts. The panel shows the next config, and confirming levels
        /// up; reaching level 1 with unlockBuilding set also creates that named building.
        /// </summary>
        public override void  Click()
        {
            if (buildingState==BuildingState.Complete)
            {
                Singleton<UIManager>.Instance.GetPanel<BuildingLevelUpCompletePanel>().Show(NextConfig,()=>
                {
                    LevelUp(); 
                    if (level==1 && !string.IsNullOrEmpty(GetConfig<StaticBuildingConfig>().unlockBuilding))
                    {
                        BuildingManager.CurrentInstance.CreatBuilding(DefDatabase<StaticBuildingConfig>.GetNamed(GetConfig<StaticBuildingConfig>().unlockBuilding));
                    }
                });
            }
        }

        /// <summary>
        /// Starts an upgrade: the overlay goes on the current model, and the timer is reset to this
        /// config's openTime.
        /// </summary>
        public void ConstructionLevelUp()
        {
            buildingState = BuildingState.Construction;
            levelModel=UnityEngine.Object.Instantiate(GetConfig<StaticBuildingConfig>().LevelUpModel,model.transform);
            levelModel.transform.localPosition=Vector3.zero;
            levelModel.GetComponent<ThingCom_Building>().actor=this;
            buildingTime = GetConfig<StaticBuildingConfig>().openTime;
        }
        
        /// <summary>
        /// At level 0 the site model is replaced by its completed prefab; at higher levels the
        /// upgrade overlay is replaced instead. Either way the new object keeps the old position.
        /// </summary>
        public void Complete()
        {
            buildingState = BuildingState.Complete;
            if (level==0)
                {
                    var pos = model.transform.position;
                    Object.Destroy(model);
                    model = Object.Instantiate(GetConfig<StaticBuildingConfig>().CompleteModel,
                        IdManager.CurrentInstance.ModelRoot);
                    model.transform.position = pos;
                    model.GetComponent<ThingCom_Building>().actor = this;
                }
                else
                {
                    var pos =levelModel.transform.position;
                    Object.Destroy(levelModel);
                    levelModel=Object.Instantiate(GetConfig<StaticBuildingConfig>().LevelUpCompleteModel,
                        IdManager.CurrentInstance.ModelRoot);
                    levelModel.transform.position = pos;
                    levelModel.GetComponent<ThingCom_Building>().actor = this;
                    
                }
        }

        /// <summary>
        /// Starts the first construction: the model is replaced by the construction prefab at the
        /// same spot, and the timer is reset from openTime.
        /// </summary>
        public void Construction()
        {
            buildingState = BuildingState.Construction;
            var pos = model.transform.position;
            Object.Destroy(model);
            model = Object.Instantiate(GetConfig<StaticBuildingConfig>().ConstructionModel, IdManager.CurrentInstance.ModelRoot);
            model.transform.position = pos;
            model.GetComponent<ThingCom_Building>().actor = this;
            buildingTime = GetConfig<StaticBuildingConfig>().openTime;
        }


        /// <summary>
        /// A tower is busy while the tower manager holds an animal or any exploration map is
        /// accepted. A port is busy while any trade port is in Seed or Reward. Every other type is
        /// never busy.
        /// </summary>
        public bool Busy
        {
            get => GetConfig<StaticBuildingConfig>().type switch
            {
                "tower"=>TransientSingleton<TowerManager>.CurrentInstance.animal!=null||ExploringlyManager.CurrentInstance.maps.Where(x=>x.state==ExploringlyState.Accept).Any(),
                "port" => TransientSingleton<TardePortManager>.CurrentInstance.tardePorts.Where(x=>x.state==TardePortState.Seed||x.state==TardePortState.Reward).Any(),
                _ => false
            };
        }
        public override void Serialize(XmlElement rootNode)
        {
            Scribe.SerializeEnum(rootNode,"buildingState",ref buildingState);
            base.Serialize(rootNode);
            Scribe.SerializeInt(rootNode, "level", ref level, 0);
            Scribe.SerializeInt(rootNode,"buildingTime",ref buildingTime,0);
            // This runs on save and load alike, so a port's trade-port unlock is applied again
            // after loading.
            if (GetConfig<StaticBuildingConfig>().type.Equals("port") && GetConfig<StaticBuildingConfig>().unlock>0)
            {
                TransientSingleton<TardePortManager>.CurrentInstance.Unlock(GetConfig<StaticBuildingConfig>().unlock);
            }
        }
    }
}
