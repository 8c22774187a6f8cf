/*
 * Models a worker animal on the map: its remaining power, whether it is hidden inside a hovel
 * (asleep or idling), the actor it carries, and its selection hand and HUD icons. Post builds the
 * movement, AI and path helpers, which Update runs every frame and Tick01Min advances on each
 * tick. Sleep, SetIdleInHovel, CancelSleep, CancelIdleInHovel and ClearState change the inHovel
 * and inIdleInHovel flags together with the model's visibility and its container membership.
 * Serialize restores those flags and, on load, re-derives visibility and the sleep icon.
 */
using UnityEngine;
using Valvara.AI;
using Valvara.Manager;
using Valvara.UI;
using Valvara.UI3D;
using Valvara.Util;
using Node = AstarClass.Node;

namespace Valvara
{
    public class Animal : Model
    {
        // 当前等级
        public int power;
        private ActorMove actorMove;                 //单元移动
        private AnimalState actorState;              //单元移动状态
        private AIThinkManager actorAIThinkManager;  //单元AI思考管理器
        public AIManager actorAIManager;            //单元AI生产管理器

        public PathManager pathManager;

        private GameObject hudLabel_ZZZ;
        private GameObject hudLabel_Work;

        // 工作中是否进入窝睡眠
        public bool inHovel;

        // 闲置中睡觉
        public bool inIdleInHovel;

        // 血量条
        public AnimalHUDLabel3D animalHUDLabel;

        private GameObject hand;

        public Actor carry;

        /// <summary>
        /// Building the animal idles in. Whether it is null decides inIdleInHovel, and ResetPos
        /// scatters the animal around it.
        /// </summary>
        private Actor idleBuild;

        public void Sleep()
        {
            inHovel = true;
            // Hiding the model also makes PlayAni skip, since it checks activeInHierarchy.
            model.SetActive(false);
        }

        // 闲置中睡觉
        public void SetIdleInHovel(Actor idleBuild)
        {
            this.idleBuild = idleBuild;
            inIdleInHovel = idleBuild != null;
            // A null building means leaving the hovel. CancelIdleInHovel handles that by showing
            // the model and leaving the container.
            model.SetActive(!inIdleInHovel);

            if (!inIdleInHovel)
            {
                this.CancelIdleInHovel();
            }
            
            //动物苏醒后清除动物出生的特效
            //销毁灯的生成
            if (model.transform.Find("light(Clone)"))
            {
                Object.Destroy(model.transform.Find("light(Clone)").gameObject);
            }
        }

        // 复位位置
        public void ResetPos()
        {
            if (idleBuild != null)
            {
                // Random.insideUnitCircle * 0.2 places the animal within 0.2 units of the
                // building, so several animals do not stack on one spot.
                model.transform.position = idleBuild.GetPos + (Vector3) Random.insideUnitCircle * 0.2f;
            }
        }

        public Animal()
        {
        }


        // 生成
        public Animal(ModelConfig config, Vector2 pos) : base(config,
            pos)
        {
            power = GetConfig<AnimalConfig>().power;
            PowerHUD();
        }

        protected override void CreatModel(Vector2 pos)
        {
            base.CreatModel(pos);
            // The model is named by config id plus instance id, and its Model child is offset 0.2
            // down and -0.02 in z.
            this.model.name = config.id + "_" + GetId();
            model.transform.Find("Model").localPosition =new Vector3(0, -0.2f, -0.02f);
        }
        
        // 升级
        public void LevelUp()
        {
            power = GetConfig<AnimalConfig>().power;
            PowerHUD();
        }

        // 重置体力
        public void ResetPower()
        {
            // Wakes the animal with full power and no job. It clears inHovel but leaves container
            // membership and inIdleInHovel unchanged.
            model.SetActive(true);
            //销毁灯的生成
            if (model.transform.Find("light(Clone)"))
            {
                Object.Destroy(model.transform.Find("light(Clone)").gameObject);
            }

            inHovel = false;
            power = GetConfig<AnimalConfig>().power;
            acceptJobManager.ClearJob();
            PowerHUD();
        }

        // 闲置中睡觉
        public void CancelIdleInHovel()
        {
            model.SetActive(true);

            // The position is taken from the storage before RemoveModel runs, and the flag must
            // still be set at that point. That is why inIdleInHovel is cleared only at the end.
            if (beContainer != null && beContainer.GetStorage != null)
            {
                if (inIdleInHovel)
                {
                    model.transform.position = beContainer.GetStorage.model.transform.position + (Vector3) Random.insideUnitCircle
                                               * 0.2f;
                    //动物苏醒后清除动物出生的特效
                    //销毁灯的生成
                    if (model.transform.Find("light(Clone)"))
                    {
                        Object.Destroy(model.transform.Find("light(Clone)").gameObject);
                    }
                }
            }

            if (beContainer != null)
            {
                beContainer.RemoveModel(this);
            }

            inIdleInHovel = false;
        }

        // 闲置
        public void CancelSleep()
        {
            // Counterpart of CancelIdleInHovel for the sleeping state. It also clears the current
            // job.
            model.SetActive(true);
            if (beContainer != null && beContainer.GetStorage != null)
            {
                if (inHovel)
                {
                    model.transform.position = beContainer.GetStorage.model.transform.position + (Vector3) Random.insideUnitCircle
                                               * 0.2f;
                    //动物苏醒后清除动物出生的特效
                    if (model.transform.Find("light(Clone)"))
                    {
                        Object.Destroy(model.transform.Find("light(Clone)").gameObject);
                    }
                }
            }

            if (beContainer != null)
            {
                beContainer.RemoveModel(this);
            }

            inHovel = false;
            acceptJobManager.ClearJob();
        }

        public void ClearState()
        {
            // Combined wake-up for both hovel states: it repositions the animal by whichever flag
            // is set, leaves the container, and clears both flags and the job.
            model.SetActive(true);
            if (beContainer != null && beContainer.GetStorage != null)
            {
                if (inIdleInHovel)
                {
                    model.transform.position = beContainer.GetStorage.model.transform.position + (Vector3) Random.insideUnitCircle
                                               * 0.2f;
                    if (model.transform.Find("light(Clone)"))
                    {
                        Object.Destroy(model.transform.Find("light(Clone)").gameObject);
                    }
                }
            }

            if (beContainer != null && beContainer.GetStorage != null)
            {
                if (inHovel)
                {
                    model.transform.position = beContainer.GetStorage.model.transform.position + (Vector3) Random.insideUnitCircle
                                               * 0.2f;
                    if (model.transform.Find("light(Clone)"))
                    {
                        Object.Destroy(model.transform.Find("light(Clone)").gameObject);
                    }
                }
            }

            if (beContainer != null)
            {
                beContainer.RemoveModel(this);
            }

            inIdleInHovel = false;
            inHovel = false;
            acceptJobManager.ClearJob();
        }

        protected override void Post()
        {
            base.Post();
            // These child paths must exist in the model prefab. Find returns null otherwise, and
            // reading .gameObject then throws.
            hudLabel_ZZZ = model.transform.Find("Model/Hud/animal_zzz").gameObject;
            hudLabel_Work = model.transform.Find("Model/Hud/animal_work").gameObject;
            model.AddComponent<ThingCom>().Init(this);
            actorMove = new ActorMove(this);
            actorAIThinkManager = new AIThinkManager(this);
            actorAIManager = new AIManager(this);
            pathManager = new PathManager(this);
            // The 3D HUD is parented 0.2 units above the model and starts hidden.
            var hud=ResourceUtil.Instantiate<GameObject>("Prefab/UI3D/AnimalHUDLabel3D");
            hud.transform.SetParent(model.transform);
            hud.transform.localPosition = Vector3.up * 0.2f;
            animalHUDLabel = hud.GetComponent<AnimalHUDLabel3D>();
            animalHUDLabel.gameObject.SetActive(false);
        }

        public void AddModel(Actor resource)
        {
            // The carried actor rides 0.2 units above the animal as a child, so it moves with it.
            resource.model.transform.SetParent(model.transform);
            resource.model.transform.localPosition = Vector3.up * 0.2f;
            carry = resource;
        }

        //取消任务
        public void CancelMove()
        {
            pathManager.CancelMove();
        }

        public bool IsMoveComplete
        {
            get { return pathManager.IsEnd; }
        }

        // 可以被使用
        public bool CanUse
        {
            get
            {
                // Free for a new job: the animal has power and either has no job or is idle,
                // possibly in a hovel. CanTower drops the power check and also accepts a sleeping
                // animal.
                return power > 0 && (acceptJobManager.GetJob == null || acceptJobManager.GetJob is JobIdle || acceptJobManager.GetJob is JobIdleInHovel);
            }
        }
        
        // 可以被进塔
        public bool CanTower
        {
            get
            {
                return acceptJobManager.GetJob == null || acceptJobManager.GetJob is JobIdle ||
                       acceptJobManager.GetJob is JobIdleInHovel||acceptJobManager.GetJob is JobSleep;
            }
        }
        

        public void CostPower()
        {
            power--;
            PowerHUD();
        }

        // 睡眠时HUD提示
        private void PowerHUD()
        {
            hudLabel_ZZZ.SetActive(power <= 0);
        }

        public void SetTarget(Target target, float speed)
        {
            pathManager.SetTarget(target, speed);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime); 
            //移动Ai
            if (actorState == AnimalState.Idle)
            {
                actorMove.Update(deltaTime);
            }
            //工作控制
            actorAIManager.Update(deltaTime);
            //路径控制
            pathManager.Update(deltaTime);
            //工作显示图标
            hudLabel_Work.SetActive(acceptJobManager.GetJob != null && acceptJobManager.GetJob is JobProduction);
        }

        // 点击
        public override void Click()
        {
            // Clicking cancels production and drops any load before the info panel opens. The hand
            // marker is created once and reused, and CloseSelect hides it again.
            GiveUpPropduction();
            GiveUpCarry();
            Manager.UIManager.Instance.GetPanel<GamePanel>().infoPanel.Show(this);
            
            if (hand == null)
            {
                hand = ResourceUtil.Instantiate<GameObject>("Prefab/Util/Hand");
            }

            hand.SetActive(true);
            hand.transform.SetParent(model.transform);
            hand.transform.localPosition = Vector3.up * 0.5f;
            hand.transform.localScale = Vector3.one * 0.2f;
        }

        // 放弃搬运
        public void GiveUpCarry()
        {
            if (carry != null && !carry.destory)
            {
                // Drops the load at the free area nearest the animal on the main map. If none
                // fits, the load becomes a bubble at the animal and is destroyed.
                Node node = GlobalMapManager.CurrentInstance.MainMap.astarPath.FindNearNodeArea(model.transform.position,
                    carry.GetConfig<ActorConfig>().size);
                if (node == null)
                {
                    BubbleManager.CurrentInstance.Creat(carry.GetConfig<Config>(), GetPos);
                    carry.OnlyDestory();
                }
                else
                {
                    carry.SetTarget(node.position, true);
                }

                RemoveModel(carry);
                carry.beCarry = false;
                // Each SortingGroup order on the load is lowered by one as it leaves the animal.
                foreach (var com in carry.model.GetComponentsInChildren<UnityEngine.Rendering.SortingGroup>())
                {
                    com.sortingOrder--;
                }
                carry = null;
                acceptJobManager.ClearJob();
            }
        }

        public void CloseSelect()
        {
            if (hand != null)
            {
                hand.SetActive(false);
            }
        }

        // 播放动画
        public void PlayAni(string ani)
        {
            // Skipped while the model is hidden, for example inside a hovel.
            if (model.activeInHierarchy)
            {
                Animator animator = model.transform.Find("Model").GetComponent<Animator>();
                animator.Play(ani);
            }
        }

        // 一分钟
        public void TickMin()
        {
        }

        // 01分钟
        public void Tick01Min()
        {
            // Advances both AI managers on the periodic tick.
            actorAIThinkManager.Tick01Min();
            actorAIManager.Tick01Min();
        }

        // 被销毁
        public override void Destory()
        {
            base.Destory();
            // The carried actor is destroyed with its carrier, and the animal is removed from
            // AnimalManager.
            if (carry != null)
            {
                carry.Destory();
            }
            AnimalManager.CurrentInstance.Remove(this);
        }

        // 取消生产
        public void GiveUpPropduction()
        {
            actorAIManager.ClearAll();
            acceptJobManager.ClearJob();
        }

        public override void Serialize(System.Xml.XmlElement rootNode)
        {
            base.Serialize(rootNode);

            // Order matters on load: power is read before PowerHUD refreshes the icon. Both hovel
            // flags are read before the model is hidden if either is true.
            Scribe.SerializeEnum(rootNode, "actorState", ref actorState);
            Scribe.SerializeInt(rootNode, "power", ref power, 0);
            Scribe.SerializeBool(rootNode, "inHovel", ref inHovel);

            Scribe.SerializeThing(rootNode, "idleBuild", ref idleBuild);

            if (Scribe.mode == LoadSaveMode.Load)
            {
                PowerHUD();
            }

            Scribe.SerializeBool(rootNode, "inIdleInHovel", ref inIdleInHovel);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                model.SetActive(!inHovel && !inIdleInHovel);
            }
        }

        public override void CrossReference()
        {
            base.CrossReference();

            if (acceptJobManager != null)
            {
                acceptJobManager.CrossReference();
            }

            // idleBuild is serialized again in the cross-reference pass through the inherited
            // rootNode, after the job manager is cross-referenced.
            Scribe.SerializeThing(rootNode, "idleBuild", ref idleBuild);
        }
    }
}
