/*
 * Represents a placeable map object: it owns its model's child visuals, the grid cells it covers
 * and a set of helper modules for moving, flying, spawning, use counts and production, and Update,
 * TickMin and Serialize pass work on to them. An actor starts locked while haveSun is below sun;
 * AddSun unlocks it, which turns on its animations and spawning. Occupy records lastPos, and
 * ClearOccupy later frees the cells found from it, so each move or map change must clear the old
 * cells while mapManager still points at the old map. Loading re-applies the lock visuals and, for
 * actors that are not flying, re-places them on the nearest free area or turns them into a bubble
 * if none exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Valvara.UI3D;
using System.Linq;
using Valvara.Util;

namespace Valvara
{
    /// <summary>
    /// Actor is a Model subclass whose helper modules are built in Post and whose grid footprint is
    /// its config size in cells, starting at the cell under the model.
    /// </summary>
    public class Actor : Model
    {
        public Manager.MapManager mapManager;//Actor所属目标地图
        protected Vector3 modelPos;//model在地图中的位置
        public ActorState actorState;//生物目前的状态
        public ActorMove actorMove;//生物移动模块
        ActorPingPang actorPingPang;//生物横跳模块
        ActorFly actorFly;//生物飞行模块
        public ActorSpawn actorSpawn;//生物生产模块
        public ActorProduction actorProduction;
        public ActorUsed actorUsed;
        private Animator animator;//动画组件
        public bool click;//是否点击了
        float clickTime;//执行点击事件的时间
        GameObject areaModel;//区域
        GameObject bubbleModel;//气泡
        GameObject buttonModel;//按钮
        GameObject clickModel;//点击模型
        public StateContainer users;//石化后的对象生成
        public int haveSun;//目前的阳光
        /// <summary>
        /// Sun needed to unlock the actor; NeedSun compares haveSun against it, so the default of 0
        /// means the actor is never locked.
        /// </summary>
        public int sun;
        public bool isLock;//是否被点击了
        public IDCount lastIDCount;//上次加工的数据
        public bool beCarry;//被携带中
        GameObject hand;
        /// <summary>
        /// Written by both Occupy overloads and read by ClearOccupy(), so it must still hold the
        /// anchor of the cells currently marked with this actor.
        /// </summary>
        public Vector2 lastPos;//上次的位置
        int index;
        NeedSunHUDLabel3D needSunHUDLabel;//显示损失
        /// <summary>
        /// Time.time at the first JiYa call; -1 means no delayed animation is pending, and Update
        /// clears it back to -1 after firing.
        /// </summary>
        float jiyaTime = -1;

        public Actor(){}
        /// <summary>
        /// The sun threshold decides the starting visuals: a locked actor has its animators and
        /// particle emission turned off, and an unlocked one has them on and starts spawning.
        /// </summary>
        public Actor(ModelConfig config,Vector2 pos, Manager.MapManager mapManager,int sun=0) : base(config,pos)
        {
            this.mapManager = mapManager;
            this.sun = sun;
            if (NeedSun)
            {
                // The animators on children named Model, Button and Bubble are skipped, so their
                // own show and close animations keep working while the actor is locked.
                foreach(Animator m in model.GetComponentsInChildren<Animator>())
                {
                    if(!m.gameObject.name.Equals("Model") && !m.gameObject.name.Equals("Button") && !m.gameObject.name.Equals("Bubble"))
                    {
                        m.enabled = false;
                    }
                }
                foreach (ParticleSystem m in model.GetComponentsInChildren<ParticleSystem>())
                {
                    m.enableEmission = false;
                }
            }
            else
            {
                // Depends on actorSpawn already being assigned, which Post does; it is only called
                // for actors that start unlocked.
                actorSpawn.NewActor();
                foreach (Animator m in model.GetComponentsInChildren<Animator>())
                {
                    if (!m.gameObject.name.Equals("Model") && !m.gameObject.name.Equals("Button") && !m.gameObject.name.Equals("Bubble"))
                    {
                        m.enabled = true;
                    }
                }
                foreach (ParticleSystem m in model.GetComponentsInChildren<ParticleSystem>())
                {
                    m.enableEmission = true;
                }
            }
        }

        /// <summary>
        /// Creates the hand marker on first use, then reuses it and re-parents it to the current
        /// model each time.
        /// </summary>
        public void ShowSelectFly()
        {
            if(hand == null)
            {
                hand = ResourceUtil.Instantiate<GameObject>("Prefab/Util/Hand");
            }
            hand.SetActive(true);
            hand.transform.SetParent(model.transform);
            hand.transform.localPosition = Vector3.up * 0.5f;
            hand.transform.localScale = Vector3.one * 0.2f;
        }

        public void CloseSelectHand()
        {
            if (hand != null)
            {
                hand.SetActive(false);
            }
        }

        //添加阳光
        public int AddSun(int value)
        {
            Manager.Singleton<Manager.AudioManager>.Instance.Play(Manager.Singleton<Manager.MusicManager>.Instance.GetSound("flysun"));
            haveSun += value;
            if (haveSun >= sun)
            {
                Manager.Singleton<Manager.AudioManager>.Instance.Play(Manager.Singleton<Manager.MusicManager>.Instance.GetSound("yinyingjiesuo"));
                // Achievement progress is counted by footprint size and by item id before the
                // cells under the actor are unmasked.
                Manager.TransientSingleton<Manager.AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Area>(this.GetConfig<ActorConfig>().size);
                Manager.TransientSingleton<Manager.AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Item>(this.GetConfig<ActorConfig>().id);
                UnlockNodeMask();
                Manager.TransientSingleton<Manager.HandBookManager>.CurrentInstance.AddUnlock(this.GetConfig<ModelConfig>());
                SetRenderer();
                ShowNeedSun();
                actorSpawn.NewActor();
                // Turns the animations and particles back on in the same way as the constructor's
                // unlocked branch, again skipping Model, Button and Bubble.
                foreach (Animator m in model.GetComponentsInChildren<Animator>())
                {
                    if (m.gameObject.name.Equals("Model") || m.gameObject.name.Equals("Button") || m.gameObject.name.Equals("Bubble"))
                    {
                        continue;
                    }
                    m.enabled = true;
                }
                foreach (ParticleSystem m in model.GetComponentsInChildren<ParticleSystem>())
                {
                    m.enableEmission = true;
                }
                int temp = haveSun;
                // The large value keeps NeedSun false after unlocking, while temp keeps the real
                // total for the surplus.
                haveSun = 999999;
                return temp - sun;
            }
            else
            {
                ShowNeedSun();
            }
            return 0;
        }

        public bool NeedSun
        {
            get
            {
                return haveSun < sun;
            }
        }

        /// <summary>
        /// Finds the model's marker children and hides them, then builds each helper module for
        /// this actor; Area must exist because its gameObject is read without a null check, while
        /// Bubble, Button and Click are optional.
        /// </summary>
        protected override void Post()
        {
            base.Post();
            areaModel = model.transform.Find("Area").gameObject;
            areaModel.SetActive(false);
            if (model.transform.Find("Bubble") != null)
            {
                bubbleModel = model.transform.Find("Bubble").gameObject;
                bubbleModel.SetActive(false);
            }
            if (model.transform.Find("Button") != null)
            {
                buttonModel = model.transform.Find("Button").gameObject;
                buttonModel.SetActive(false);
            }
            if (model.transform.Find("Click") != null)
            {
                clickModel = model.transform.Find("Click").gameObject;
                clickModel.SetActive(false);
            }
            actorMove = new ActorMove(this);
            actorPingPang = new ActorPingPang(this);
            actorFly = new ActorFly(this);
            actorSpawn = new ActorSpawn(this);
            actorUsed = new ActorUsed(this);
            // The user container holds one slot per covered cell, so a 2x3 actor gets capacity 6.
            int capactiy = this.GetConfig<ActorConfig>().size.x * this.GetConfig<ActorConfig>().size.y;
            users = new StateContainer(this, capactiy, int.MaxValue);
            actorProduction = new ActorProduction(this);
        }

        //获取目前所处的坐标
        public Vector2Int GetPosInt()
        {
            // WorldToCell returns a three-component cell; the cast keeps only x and y.
            return (Vector2Int)mapManager.terrain.grid.WorldToCell(model.transform.position);
        }

        public Vector2Int GetPosInt(Vector3 pos)
        {
            return (Vector2Int)mapManager.terrain.grid.WorldToCell(pos);
        }

        /// <summary>
        /// Balls go to the shelves and are destroyed; other types move to the nearest free area of
        /// the bag map. If the target is full, a message is shown and the actor stays unchanged.
        /// </summary>
        public void ToBag()
        {
            if (!destory)
            {
                GameObject go = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/saveitem");
                go.transform.position = model.transform.position;
                Object.Destroy(go, 2);
                string type = this.GetConfig<ActorConfig>().type;
                switch (type)
                {
                    case "ball":
                        if (Manager.TransientSingleton<Manager.ShelvesManager>.CurrentInstance.Full)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("Ball Storeroom Full"));
                            return;
                        }
                        Manager.TransientSingleton<Manager.ShelvesManager>.CurrentInstance.Add(this.GetConfig<ActorConfig>());
                        Destory();
                        break;
                    default:
                        // The search starts from the bag map terrain's own position and needs a
                        // free area as large as the actor's footprint.
                        AstarClass.Node node = Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.BagMap.astarPath.FindNearNodeArea(
                    Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.BagMap.terrain.transform.position, this.GetConfig<ActorConfig>().size);
                        if (node == null)
                        {
                            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("Basement Full"));
                            return;
                        }
                        // Cells are cleared before ChangeMap swaps mapManager, because ClearOccupy
                        // works on whichever map mapManager refers to.
                        ClearOccupy();
                        ChangeMap(Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.BagMap, node);
                        break;
                }
                // Only reached when the move or store succeeded; both full cases return before it.
                bag = true;
            }
        }

        /// <summary>
        /// Mirror of ToBag for the main map: it finds a free area the size of the footprint near
        /// the main terrain's position and leaves everything unchanged if none is found.
        /// </summary>
        public void ToMap()
        {
            GameObject go = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/saveitem");
            go.transform.position = model.transform.position;
            Object.Destroy(go, 2);
            AstarClass.Node node = Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.MainMap.astarPath.FindNearNodeArea(
                Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.MainMap.terrain.transform.position, this.GetConfig<ActorConfig>().size);
            if (node == null)
            {
                Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("Map Full"));
                return;
            }
            bag = false;
            ClearOccupy();
            ChangeMap(Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.MainMap, node);
        }

        /// <summary>
        /// Callers clear the old cells first; this method then switches the map, snaps the model
        /// onto the node and marks the new cells, in that order, so the new map's nodes receive the
        /// actor.
        /// </summary>
        public void ChangeMap(Manager.MapManager map, AstarClass.Node node)
        {
            //触控清空
            Manager.Singleton<Manager.InputManager>.Instance.Clear();
            mapManager = map;//背包地图
            model.transform.position = node.position;
            Occupy(node.position);
            CloseSelect();
        }

        //占据地图网格
        public void Occupy()
        {
            lastPos = model.transform.position;
            Vector2Int posInt = GetPosInt();
            Vector2Int size = this.GetConfig<ActorConfig>().size;
            // A 1x1 actor marks only its own node; larger ones mark a block that grows in +x and
            // +y from the anchor cell, for example size (2,2) at (3,4) marks (3,4), (3,5), (4,4)
            // and (4,5).
            if (size.x < 2 && size.y < 2)
            {
                mapManager.astarPath.GetNode(posInt).actor = this;
            }
            else
            {
                for (int i = 0; i < size.x; i++)
                {
                    for (int j = 0; j < size.y; j++)
                    {
                        mapManager.astarPath.GetNode(i + posInt.x, j + posInt.y).actor = this;
                    }
                }
            }
        }

        public void SetLastPos()
        {
        }

        /// <summary>
        /// Same marking as Occupy() but anchored at a given position rather than the model's, used
        /// when the model is moved to that position in the same step.
        /// </summary>
        public void Occupy(Vector3 pos)
        {
            lastPos = pos;
            Vector2Int posInt = GetPosInt(pos);
            Vector2Int size = this.GetConfig<ActorConfig>().size;
            if (size.x < 2 && size.y < 2)
            {
                mapManager.astarPath.GetNode(posInt).actor = this;
            }
            else
            {
                for (int i = 0; i < size.x; i++)
                {
                    for (int j = 0; j < size.y; j++)
                    {
                        mapManager.astarPath.GetNode(i + posInt.x, j + posInt.y).actor = this;
                    }
                }
            }
        }

        /// <summary>
        /// The area marker is shown only when the cell under the actor is in the Normal state.
        /// </summary>
        public void ShowSelect()
        {
            Vector2Int posInt = GetPosInt();
            if (mapManager.astarPath.GetNode(posInt).nodeState == AstarClass.NodeState.Normal)
            {
                areaModel.SetActive(true);
                RefreshAreaColor();
            }
        }

        /// <summary>
        /// Frees the cells recorded at the last Occupy; lastPos is a Vector2 and is widened with z
        /// = 0 for the cell lookup.
        /// </summary>
        public void ClearOccupy()
        {
            ClearOccupy(lastPos);
        }

        /// <summary>
        /// Sets the footprint's node actors to null on the current mapManager, using the same 1x1
        /// or block rule as Occupy.
        /// </summary>
        public void ClearOccupy(Vector3 pos)
        {
            index++;
            Vector2Int posInt = GetPosInt(pos);
            Vector2Int size = this.GetConfig<ActorConfig>().size;
            if (size.x < 2 && size.y < 2)
            {
                mapManager.astarPath.GetNode(posInt).actor = null;
            }
            else
            {
                for (int i = 0; i < size.x; i++)
                {
                    for (int j = 0; j < size.y; j++)
                    {
                        mapManager.astarPath.GetNode(i + posInt.x, j + posInt.y).actor = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only the first click after a CloseSelect shows the area marker; the info panel is
        /// refreshed on every click.
        /// </summary>
        public override void Click()
        {
            if (!click)
            {
                click = true;
                if (areaModel != null)
                {
                    areaModel.SetActive(true);
                    RefreshAreaColor();
                }
            }
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GamePanel>().infoPanel.Show(this);
        }

        /// <summary>
        /// When both a use count and a production count are positive, the production count is
        /// written second, so the bubble text ends up showing it.
        /// </summary>
        public void ShowBubble()
        {
            if (bubbleModel != null)
            {
                if (actorUsed.usesLeft > 0)
                {
                    bubbleModel.SetActive(true);
                    bubbleModel.GetComponentInChildren<TMPro.TMP_Text>().text = actorUsed.usesLeft.ToString();
                    bubbleModel.GetComponent<Animator>().Play("BubbleShow",0,0);
                }
                if (actorProduction.count > 0)
                {
                    bubbleModel.SetActive(true);
                    bubbleModel.GetComponentInChildren<TMPro.TMP_Text>().text = actorProduction.count.ToString();
                    bubbleModel.GetComponent<Animator>().Play("BubbleShow", 0, 0);
                }
            }
            if (buttonModel != null)
            {
                // The button also appears for configs with a positive boxRandom, even when no uses
                // are left.
                if (actorUsed.usesLeft > 0 || this.GetConfig<ActorConfig>().boxRandom > 0)
                {
                    buttonModel.SetActive(true);
                    buttonModel.GetComponent<Animator>().Play("ButtonShow", 0, 0);
                }
            }
        }

        /// <summary>
        /// Resets the click flag so the next Click shows the area again; the close animation plays
        /// only if the button is currently visible.
        /// </summary>
        public void CloseSelect()
        {
            click = false;
            if (areaModel != null)
            {
                areaModel.SetActive(false);
            }
            if (buttonModel != null)
            {
                if (buttonModel.activeInHierarchy)
                {
                    buttonModel.GetComponent<Animator>().Play("ButtonClose");
                }
            }
            Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GamePanel>().infoPanel.Close();
        }

        /// <summary>
        /// Red marks a locked actor, black one whose config has no combine value, and green one
        /// that has a combine value; areaModel must already be set.
        /// </summary>
        public void RefreshAreaColor()
        {
            if (isLock)
            {
                areaModel.GetComponent<SpriteRenderer>().color = Color.red;
            }
            else if (string.IsNullOrEmpty(this.GetConfig<ActorConfig>().combine))
            {
                areaModel.GetComponent<SpriteRenderer>().color = Color.black;
            }
            else
            {
                areaModel.GetComponent<SpriteRenderer>().color = Color.green;
            }
        }

        /// <summary>
        /// The label object is created once and parented to the model, then shown again on later
        /// calls.
        /// </summary>
        public void ShowNeedSun()
        {
            if (needSunHUDLabel == null)
            {
                GameObject go = ResourceUtil.Instantiate<GameObject>("Prefab/UI3D/NeedSunHUDLabel3D");
                go.transform.SetParent(model.transform);
                go.transform.localPosition = Vector3.zero;
                needSunHUDLabel = go.GetComponent<NeedSunHUDLabel3D>();
            }
            needSunHUDLabel.gameObject.SetActive(true);
            needSunHUDLabel.Show(this);
        }

        /// <summary>
        /// Undoes SetFly by removing its collider and ThingCom and lowering the sorting order from
        /// 99 to 10; it relies on a fixed child layout under Model, with two children under its
        /// first child and a second child of its own.
        /// </summary>
        public void SetIdle()
        {
            actorState = ActorState.Idle;
            Object.Destroy(model.GetComponent<BoxCollider>());
            Object.Destroy(model.GetComponent<ThingCom>());
            model.transform.Find("Model").GetChild(0).GetChild(0).rotation = Quaternion.identity;//还原角度
            model.transform.Find("Model").GetComponentInChildren<UnityEngine.Rendering.SortingGroup>().sortingOrder = 10;//强行修改序列
            model.transform.Find("Model").GetChild(0).GetChild(1).gameObject.SetActive(true);
            model.transform.Find("Model").GetChild(1).gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds a collider and a ThingCom bound to this actor and raises the sorting order so the
        /// flying model draws above others; Update then routes ticks to actorFly.
        /// </summary>
        public void SetFly()
        {
            actorState = ActorState.Fly;
            model.AddComponent<BoxCollider>();
            model.AddComponent<ThingCom>().Init(this);
            model.transform.Find("Model").GetComponentInChildren<UnityEngine.Rendering.SortingGroup>().sortingOrder = 99;
        }

        /// <summary>
        /// The first Animator found under the model is cached and reused for later calls.
        /// </summary>
        public void PlayAni(string ani)
        {
            if (animator == null && model != null)
            {
                animator = model.GetComponentInChildren<Animator>();
            }
            if (animator != null)
            {
                animator.Play(ani);
            }
        }

        public void SetTarget(Vector2 position,bool place)
        {
            actorMove.SetTarget(position,place);
        }

        public void SetTarget(Vector2 startPos,Vector2 targetPos, bool place)
        {
            actorMove.SetTarget(startPos, targetPos, place);
        }

        public void PingPang(Vector2 position)
        {
            actorPingPang.SetTarget(position);
        }

        public void StopPingPang()
        {
            actorPingPang.StopPingPang();
        }

        /// <summary>
        /// Swaps in a new config and replaces the model with a fresh instance at the same x and y;
        /// the position goes through a Vector2, so the new model's z is 0.
        /// </summary>
        public void GrowUp(ActorConfig config)
        {
            this.config = config;
            Vector2 pos = this.model.transform.position;
            GameObject.Destroy(model);
            //重新实例化新模型
            model = GameObject.Instantiate(config.Model, Manager.TransientSingleton<Manager.IdManager>.CurrentInstance.ModelRoot);
            model.transform.position = pos;
            // Repeats the child lookup from Post because the old references pointed into the
            // destroyed model.
            areaModel = model.transform.Find("Area").gameObject;
            areaModel.SetActive(false);
            if (model.transform.Find("Bubble") != null)
            {
                bubbleModel = model.transform.Find("Bubble").gameObject;
                bubbleModel.SetActive(false);
            }
            if (model.transform.Find("Button") != null)
            {
                buttonModel = model.transform.Find("Button").gameObject;
                buttonModel.SetActive(false);
            }
            if (model.transform.Find("Click") != null)
            {
                clickModel = model.transform.Find("Click").gameObject;
                clickModel.SetActive(false);
            }
            actorSpawn.Post();
            // The user container is rebuilt only when the new config has positive production, so
            // its capacity follows the new footprint in that case alone.
            if (this.GetConfig<ActorConfig>().production != null && this.GetConfig<ActorConfig>().production.count > 0)
            {
                int capactiy = this.GetConfig<ActorConfig>().size.x * this.GetConfig<ActorConfig>().size.y;
                users = new StateContainer(this, capactiy, int.MaxValue);
            }
            Manager.TransientSingleton<Manager.HandBookManager>.CurrentInstance.AddUnlock(config);
        }

        public override void Update(float deltaTime)
        {
            //正常更新
            base.Update(deltaTime);
            // Only one movement module runs per frame, chosen by state; the module named PingPang
            // is ticked in every state.
            switch (actorState)
            {
                case ActorState.Idle:
                    actorMove.Update(deltaTime);
                    break;
                case ActorState.Fly:
                    actorFly.Update(deltaTime);
                    break;
            }
            actorPingPang.Update(deltaTime);
            //延迟停止
            if(jiyaTime>0)
            {
                if(Time.time-jiyaTime>0.5f)
                {
                    jiyaTime = -1;
                    PlayAni("Actor_JiYa");
                }
            }
            // Multi-cell models are pinned to z = -0.1 every frame after the modules have moved
            // them.
            if (BigModel && model != null)
            {
                model.transform.position = new Vector3(model.transform.position.x, model.transform.position.y, -0.1f);
            }
        }

        /// <summary>
        /// Spawning and use timers advance only while the actor is idle and already unlocked.
        /// </summary>
        public virtual void TickMin()
        {
            if (actorState == ActorState.Idle && !NeedSun)
            {
                actorSpawn.TickMin();
                actorUsed.TickMin();
            }
        }

        //点击一次
        public void OnClick()
        {
            if (mapManager == Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.MainMap)
            {
                string type = this.GetConfig<ActorConfig>().type;
                switch (type)
                {
                    case "Purify":
                        break;
                    default:
                        if (actorUsed.usesLeft == 0)
                        {
                            actorSpawn.OnClick();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Beyond returning a result, this getter can show the AnimalTired message and make an
        /// animal drop its carry. It returns false unless CanWeather is set or the current
        /// direction's useType is Production.
        /// </summary>
        bool CanClick
        {
            get
            {
                if (Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.CanWeather ||
                    Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.CurDir.useType.Equals("Production"))
                {
                    if (!Manager.TransientSingleton<Manager.AnimalManager>.CurrentInstance.animalList.Where(x => x.power > 0).Any())
                    {
                        Manager.Singleton<Manager.UIManager>.Instance.GetPanel<UI.GameMessagePanel>().Show(Manager.StringList.Get("AnimalTired"));
                        return false;
                    }
                    // True when some animal with power is free or doing anything other than
                    // JobCollect.
                    if (Manager.TransientSingleton<Manager.AnimalManager>.CurrentInstance.animalList.Where(x => x.power > 0 && (x.acceptJobManager.GetJob == null
                    || x.acceptJobManager.GetJob != null && x.acceptJobManager.GetJob as JobCollect == null)).Any())
                    {
                        return true;
                    }
                    else
                    {
                        // Otherwise every powered animal is collecting, so the one whose config
                        // has the highest point gives up its carry to free it, and the result is
                        // still true.
                        Animal animal = Manager.TransientSingleton<Manager.AnimalManager>.CurrentInstance.animalList.Where(x => x.power > 0 &&
                        x.acceptJobManager.GetJob != null && x.acceptJobManager.GetJob as JobCollect != null).OrderByDescending(x => x.GetConfig<AnimalConfig>().point).FirstOrDefault();
                        animal?.GiveUpCarry();
                    }
                    return true;
                }
                return false;
            }
        }

        //双击（取消选定）
        public void DoubleClick()
        {
            if (isLock)
            {
                return;
            }
            CloseSelect();
            clickTime = 0;
            if (!Manager.TransientSingleton<Manager.GlobalMapManager>.CurrentInstance.IsMainMap)
            {
                return;
            }
            // Because of && evaluation order, CanClick and its side effects run only when
            // production is not yet requested and the count is non-zero.
            if (actorProduction.needProduction == false && actorProduction.count != 0 && CanClick)
            {
                actorProduction.needProduction = true;
            }
            if(actorProduction.count != 0 && clickModel != null)
            {
                clickModel.SetActive(true);
                clickModel.GetComponent<ParticleSystem>().Play();
            }

            bool used = false;
            string type = this.GetConfig<ActorConfig>().type;
            switch (type)
            {
                // Purify actors are removed first, then light up a sun area of the configured
                // range and advance the direction with Use.
                case "Purify":
                    Destory();
                    int range = this.GetConfig<ActorConfig>().useProduction.range.Value;
                    Manager.Singleton<Manager.SunManager>.Instance.CreatSun(model.transform.position, range);
                    Manager.TransientSingleton<Manager.AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Light>(range);
                    Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.Next(this.GetConfig<ActorConfig>(), "Use");
                    break;
                default:
                    // The used flag makes sure actorUsed.Used runs at most once per double click,
                    // even when lastIDCount is also set below.
                    if (actorUsed.usesLeft > 0)
                    {
                        if (!used)
                        {
                            used = true;
                            actorUsed.Used();
                        }
                        Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.Next(this.GetConfig<ActorConfig>(), "Use");
                    }
                    else
                    {
                        actorSpawn.DoubleClick();
                    }
                    break;
            }
            if (lastIDCount != null)
            {
                if (!used)
                {
                    used = true;
                    actorUsed.Used();
                }
            }
        }

        /// <summary>
        /// Grid cells are freed only for idle actors that are not carried and not already
        /// destroyed, because flying or carried actors are not cleared here; the actor is then
        /// unregistered and the base teardown runs.
        /// </summary>
        public override void Destory()
        {
            if (actorState == ActorState.Idle && !beCarry&& !destory)
            {
                ClearOccupy();
            }
            Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.Remove(this);
            base.Destory();
        }

        /// <summary>
        /// Removes the actor without touching grid cells, for cases where it never occupied any.
        /// </summary>
        public void OnlyDestory()
        {
            Manager.TransientSingleton<Manager.ActorManager>.CurrentInstance.Remove(this);
            base.Destory();
        }

        /// <summary>
        /// Only the first call starts the timer, so repeated calls do not push the animation back;
        /// StopJiya cancels it.
        /// </summary>
        public void JiYa()
        {
            if(jiyaTime<0)
            {
                jiyaTime = Time.time;
            }
        }
        public void StopJiya()
        {
            jiyaTime = -1;
        }

        /// <summary>
        /// Tints every sprite by the state of the node under the model: Lock hides the model, Mask
        /// makes it gray, DirMask a lighter gray (0.8) and Normal white. Other states or a missing
        /// node leave it unchanged.
        /// </summary>
        public void SetRenderer()
        {
            AstarClass.Node node = mapManager.astarPath.GetNode(model.transform.position);
            if (node != null)
            {
                switch (node.nodeState)
                {
                    case AstarClass.NodeState.Lock:
                        model.SetActive(false);
                        break;
                    case AstarClass.NodeState.Mask:
                        model.SetActive(true);
                        foreach (SpriteRenderer modelSprite in model.GetComponentsInChildren<SpriteRenderer>())
                        {
                            modelSprite.color = Color.gray;
                        }
                        break;
                    case AstarClass.NodeState.DirMask:
                        model.SetActive(true);
                        foreach (SpriteRenderer modelSprite in model.GetComponentsInChildren<SpriteRenderer>())
                        {
                            modelSprite.color = new Color(0.8f, 0.8f, 0.8f,1f);
                        }
                        break;
                    case AstarClass.NodeState.Normal:
                        model.SetActive(true);
                        foreach (SpriteRenderer modelSprite in model.GetComponentsInChildren<SpriteRenderer>())
                        {
                            modelSprite.color = Color.white;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each Mask cell in the footprint becomes Normal when CanWeather is set and DirMask
        /// otherwise, gets its tile redrawn and plays two five-second effects; cells in other
        /// states are left as they are.
        /// </summary>
        public void UnlockNodeMask()
        {
            AstarClass.Node node = mapManager.astarPath.GetNode(model.transform.position);
            for (int i = 0; i < this.GetConfig<ActorConfig>().size.x; i++)
            {
                for (int j = 0; j < this.GetConfig<ActorConfig>().size.y; j++)
                {
                    AstarClass.Node areaNode = mapManager.astarPath.GetNode(node.x + i, node.y + j);
                    if (areaNode.nodeState == AstarClass.NodeState.Mask)
                    {
                        if (Manager.TransientSingleton<Manager.DirectionManager>.CurrentInstance.CanWeather)
                        {
                            areaNode.nodeState = AstarClass.NodeState.Normal;
                        }
                        else
                        {
                            areaNode.nodeState = AstarClass.NodeState.DirMask;
                        }
                        mapManager.terrain.SetNodeTile(areaNode,areaNode.nodeState);
                        GameObject kuang = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/kuang");
                        kuang.transform.position = areaNode.position;
                        Object.Destroy(kuang, 5);
                        GameObject remixStar = ResourceUtil.Instantiate<GameObject>("Prefab/Particle/remixstar");
                        remixStar.transform.position = areaNode.position;
                        Object.Destroy(remixStar, 5);
                    }
                }
            }
        }

        //当被后选合成时执行
        public virtual void OnCombine(AstarClass.Node node)
        {

        }

        /// <summary>
        /// True when either side of the footprint is larger than 1, which is the same split Occupy
        /// and ClearOccupy use between one node and a block.
        /// </summary>
        public bool BigModel
        {
            get
            {
                return this.GetConfig<ActorConfig>().size.x > 1 || this.GetConfig<ActorConfig>().size.y > 1;
            }
        }

        /// <summary>
        /// Saving a carried actor destroys it instead of writing it; otherwise fields and module
        /// nodes are read or written and, on load, the actor is re-placed on its map.
        /// </summary>
        public override void Serialize(XmlElement rootNode)
        {
            if (Manager.Scribe.mode == Manager.LoadSaveMode.Save && beCarry)
            {
                Destory();
            }
            else
            {
                base.Serialize(rootNode);
                // A missing model removes the actor and stops serialization of the rest of its
                // fields.
                if (model == null)
                {
                    Destory();
                    return;
                }
                // Any exception while handling lastPos is ignored and the current value is kept.
                try
                {
                    Manager.Scribe.SerializeVector2(rootNode, "lastPos", ref lastPos);
                }
                catch
                {

                }
                Manager.Scribe.SerializeEnum(rootNode, "actorState", ref actorState);
                Manager.Scribe.SerializeMap(rootNode, "mapManager", ref mapManager);
                //移动模块
                if (Manager.Scribe.mode == Manager.LoadSaveMode.Load)
                {
                    // On load each module reads its own child element; each call is made only when
                    // that module exists.
                    if (actorMove != null)
                    {
                        actorMove.Serialize(Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorMove"));
                    }
                    if (actorFly != null)
                    {
                        actorFly.Serialize(Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorFly"));
                    }
                    if (actorSpawn != null)
                    {
                        actorSpawn.Serialize(Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorSpawn"));
                    }
                    if (actorUsed != null)
                    {
                        actorUsed.Serialize(Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorUsed"));
                    }
                    if (actorProduction != null)
                    {
                        actorProduction.Serialize(Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorProduction"));
                    }
                }
                else
                {
                    // On save each module is written only when GetNode returns an element for it.
                    XmlElement node = Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorMove");
                    if (node != null)
                    {
                        actorMove.Serialize(node);
                    }
                    XmlElement nodeFly = Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorFly");
                    if (nodeFly != null)
                    {
                        actorFly.Serialize(nodeFly);
                    }
                    XmlElement nodeSpawn = Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorSpawn");
                    if (nodeSpawn != null)
                    {
                        actorSpawn.Serialize(nodeSpawn);
                    }
                    XmlElement nodeUsed = Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorUsed");
                    if (nodeUsed != null)
                    {
                        actorUsed.Serialize(nodeUsed);
                    }
                    XmlElement nodeProduction = Manager.Singleton<Manager.FileManager>.Instance.GetNode(rootNode, "ActorProduction");
                    if (nodeProduction != null)
                    {
                        actorProduction.Serialize(nodeProduction);
                    }
                }
                Manager.Scribe.SerializeInt(rootNode, "haveSun", ref haveSun, 0);
                Manager.Scribe.SerializeInt(rootNode, "sun", ref sun, 0);
                Manager.Scribe.SerializeBool(rootNode, "isLock", ref isLock);
                Manager.Scribe.SerializeIdCount(rootNode, "lastIDCount", ref lastIDCount);
                //特殊
                if (Manager.Scribe.mode == Manager.LoadSaveMode.Load)
                {
                    if (NeedSun)
                    {
                        foreach (Animator m in model.GetComponentsInChildren<Animator>())
                        {
                            if (!m.gameObject.name.Equals("Model") && !m.gameObject.name.Equals("Button") && !m.gameObject.name.Equals("Bubble"))
                            {
                                m.enabled = false;
                            }
                        }
                        foreach (ParticleSystem m in model.GetComponentsInChildren<ParticleSystem>())
                        {
                            m.enableEmission = false;
                        }
                    }
                    else
                    {
                        foreach (Animator m in model.GetComponentsInChildren<Animator>())
                        {
                            if (!m.gameObject.name.Equals("Model") && !m.gameObject.name.Equals("Button") && !m.gameObject.name.Equals("Bubble"))
                            {
                                m.enabled = true;
                            }
                        }
                        foreach (ParticleSystem m in model.GetComponentsInChildren<ParticleSystem>())
                        {
                            m.enableEmission = true;
                        }
                    }
                    // Flying actors get their collider, ThingCom and sorting order back but occupy
                    // no cells, which matches Destory skipping ClearOccupy for them.
                    if (actorState == ActorState.Fly)
                    {
                        model.AddComponent<BoxCollider>();
                        model.AddComponent<ThingCom>().Init(this);
                        model.transform.Find("Model").GetComponentInChildren<UnityEngine.Rendering.SortingGroup>().sortingOrder = 99;//强行修改序列
                    }
                    else
                    {
                        // Locked actors and actors on Lock nodes keep their saved spot; any other
                        // actor stops moving and snaps to the nearest free area of its footprint.
                        if (NeedSun || mapManager.astarPath.GetNode(model.transform.position).nodeState == AstarClass.NodeState.Lock)
                        {
                            Occupy();
                        }
                        else
                        {
                            if (actorMove.move)
                            {
                                actorMove.move = false;
                            }
                            AstarClass.Node node = mapManager.astarPath.FindNearNodeArea(model.transform.position, this.GetConfig<ActorConfig>().size);
                            if (node == null)
                            {
                                // With no room left, the actor is turned into a bubble at its
                                // position and removed through OnlyDestory, since it has not
                                // occupied any cells yet.
                                Manager.TransientSingleton<Manager.BubbleManager>.CurrentInstance.Creat(this.GetConfig<ActorConfig>(), model.transform.position);
                                OnlyDestory();
                                return;
                            }
                            model.transform.position = node.position;
                            Occupy(node.position);
                        }
                        SetRenderer();
                    }
                }
                // Restores the OutValue counter text from the last processed count, only when that
                // count is positive.
                if (Manager.Scribe.mode == Manager.LoadSaveMode.Load && lastIDCount != null && lastIDCount.count > 0)
                {
                    model.transform.Find("OutValue/Text (TMP)").GetComponent<TMPro.TMP_Text>().text = lastIDCount.count.ToString();
                }
            }
        }
    }
}
