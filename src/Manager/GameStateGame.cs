/*
 * Runs the in-game state. The constructor only creates one instance of each per-game manager. Init
 * hooks the scene-loaded event and loads the "Game" scene. OnSceneLoaded then sets the managers
 * up, either for a new game when a NewGameData instance exists or from the XML root that Load
 * stored beforehand. Once loadComplete is set, Update drives the managers every frame while the UI
 * is not paused, and TickMin and TickDay pass periodic ticks on to some of them. Saving is only
 * requested through needSave and is written on the next FixedUpdate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valvara.UI;

namespace Valvara.Manager
{
    /// <summary>
    /// 游戏状态-游戏
    /// </summary>
    public class GameStateGame : GameState
    {
        #region 变量
        /// <summary>
        /// 时间管理器
        /// </summary>
        private TimeManager timeManager;

        /// <summary>
        /// 提示管理器
        /// </summary>
        private HintManager hintManager;

        /// <summary>
        /// 天气管理器
        /// </summary>
        private WeatherManager weatherManager;

        /// <summary>
        /// Id管理器
        /// </summary>
        private IdManager idManager;

        /// <summary>
        /// 主线管理器
        /// </summary>
        private JobManager jobManager;

        /// <summary>
        /// 展柜管理器
        /// </summary>
        private ShelvesManager shelvesManager;

        /// <summary>
        /// 背包管理器
        /// </summary>
        private BagManager bagManager;

        /// <summary>
        /// 图鉴管理器
        /// </summary>
        private HandBookManager handBookManager;

        /// <summary>
        /// 冒险塔管理器
        /// </summary>
        private TowerManager towerManager;

        /// <summary>
        /// 自由探索管理器
        /// </summary>
        private ExploringlyManager exploringlyManager;

        /// <summary>
        /// 船坞管理器
        /// </summary>
        private TardePortManager tardePortManager;

        /// <summary>
        /// 方向管理器
        /// </summary>
        private DirectionManager directionManager;

        /// <summary>
        /// 博物馆管理器
        /// </summary>
        private MuseumManager museumManager;

        /// <summary>
        /// 建筑管理器
        /// </summary>
        private BuildingManager buildingManager;
        /// <summary>
        /// 建筑商店管理器
        /// </summary>
        private BuildingShopManager buildingShopManager;

        /// <summary>
        /// 商店管理器
        /// </summary>
        private ShopManager shopManager;

        /// <summary>
        /// 角色管理器
        /// </summary>
        private ActorManager actorManager;

        /// <summary>
        /// 动物管理器
        /// </summary>
        private AnimalManager animalManager;

        /// <summary>
        /// 地图管理器
        /// </summary>
        private GlobalMapManager globalMapManager;

        /// <summary>
        /// 泡泡管理器
        /// </summary>
        private BubbleManager bubbleManager;

        /// <summary>
        /// 任务管理器
        /// </summary>
        private AchievementManager achievementManager;

        /// <summary>
        /// 数据管理器
        /// </summary>
        private GameDataManager gameDataManager;

        /// <summary>
        /// 游戏相机管理器
        /// </summary>
        private GameCameraManager gameCameraManager;

        /// <summary>
        /// 存档根节点
        /// </summary>
        private System.Xml.XmlNode mRootNode;

        /// <summary>
        /// 需要保存游戏
        /// </summary>
        public bool needSave;

        /// <summary>
        /// 读取完成
        /// </summary>
        public bool loadComplete;

        /// <summary>
        /// 保存游戏天数
        /// </summary>
        private int saveDay;

        /// <summary>
        /// Accumulator for the animal tick that Update fires roughly every 0.1 seconds of unpaused
        /// time; see Update for how it is advanced and reduced.
        /// </summary>
        private float time;
        #endregion
        #region 生命周期
        /// <summary>
        /// Construction does not call any manager's Init. Those calls wait for OnSceneLoaded, after
        /// the Game scene's objects exist.
        /// </summary>
        public GameStateGame()
        {
            // While this is false, Update and ApplicationFocus do nothing, so no manager runs
            // before OnSceneLoaded has finished setting it up.
            loadComplete = false;

            timeManager = new TimeManager();
            hintManager = new HintManager();
            weatherManager = new WeatherManager();
            idManager = new IdManager();
            jobManager = new JobManager();
            shelvesManager = new ShelvesManager();
            bagManager = new BagManager();
            handBookManager = new HandBookManager();
            towerManager = new TowerManager();
            exploringlyManager = new ExploringlyManager();
            tardePortManager = new TardePortManager();
            directionManager = new DirectionManager();
            museumManager = new MuseumManager();
            buildingManager = new BuildingManager();
            shopManager = new ShopManager();
            buildingShopManager = new BuildingShopManager();
            actorManager = new ActorManager();
            animalManager = new AnimalManager();
            globalMapManager = new GlobalMapManager();
            bubbleManager = new BubbleManager();
            achievementManager = new AchievementManager();
            gameDataManager = new GameDataManager();
            gameCameraManager = new GameCameraManager();
        }
        /// <summary>
        /// 每月
        /// </summary>
        public void TickMonth()
        {
        }

        /// <summary>
        /// 每年
        /// </summary>
        public void TickYear()
        {
        }

        /// <summary>
        /// 每60秒
        /// </summary>
        public void TickMin()
        {
            // Only these nine managers receive the minute tick. The time, hint, id, job, bag,
            // handbook, museum, direction, map, bubble, achievement, data and camera managers are
            // not notified here.
            weatherManager.TickMin();
            actorManager.TickMin();
            animalManager.TickMin();

            towerManager.TickMin();
            exploringlyManager.TickMin();
            shopManager.TickMin();
            buildingShopManager.TickMin();

            tardePortManager.TickMin();
            buildingManager.TickMin();
        }

        /// <summary>
        /// 每昼夜
        /// </summary>
        public void TickDay()
        {
            weatherManager.TickDay();

            // Days count toward an autosave only while autoSave is on. With it off, saveDay stays
            // where it was and counting resumes from there when it is turned back on.
            if (Singleton<SettingManager>.Instance.autoSave)
            {
                saveDay++;
                // Example: with saveTime 3, saveDay goes 1, 2, 3; on the third day it resets to 0
                // and requests a save, so a save is requested every third day. A saveTime of 0 or
                // 1 requests one every day.
                if (saveDay >= Singleton<SettingManager>.Instance.saveTime)
                {
                    saveDay = 0;
                    // The save itself is not written here. CheckSaveGame writes it from
                    // FixedUpdate and then clears the flag.
                    needSave = true;
                    Singleton<UIManager>.Instance.GetPanel<GamePanel>().saveAni.Show();
                }
            }
        }

        /// <summary>
        /// 每小时
        /// </summary>
        public void TickHour()
        {
        }
        /// <summary>
        /// Must be called before Init's scene load completes, because OnSceneLoaded is what
        /// consumes mRootNode. If the file can't be read, it only logs the error, mRootNode stays
        /// null, and the restore branch in OnSceneLoaded is skipped.
        /// </summary>
        public void Load(string file)
        {
            mRootNode = Singleton<FileManager>.Instance.BeginLoad(file);
            if (mRootNode == null)
            {
                Debug.LogError("Could not load savegame: " + file);
            }

            // Scribe.mode is global. Serialize and the managers' Serialize methods read it to
            // choose between reading and writing, so it has to be Load before OnSceneLoaded calls
            // Serialize.
            Scribe.mode = LoadSaveMode.Load;
        }

        public override void Init()
        {
            // Subscribing before LoadScene ensures the callback fires for the Game scene. The
            // handler stays attached until Destroy removes it, so any scene loaded in the meantime
            // also runs OnSceneLoaded.
            SceneManager.sceneLoaded += OnSceneLoaded;

            Singleton<MusicManager>.Instance.OnLoading();
            // A NewGameData instance marks a new game; without one, the state is treated as
            // loading a save. The same test chooses the setup branch in OnSceneLoaded.
            if (TransientSingleton<NewGameData>.CurrentInstance == null)
            {
                Singleton<MusicManager>.Instance.OnGameLoadGame();
            }
            else
            {
                Singleton<MusicManager>.Instance.OnGameNewGame(0);
            }
            SceneManager.LoadScene("Game");

            // The load panel is shown while the scene loads in. OnSceneLoaded then shows the game
            // panels.
            Singleton<UIManager>.Instance.GetPanel<LoadPanel>().Show(null);
        }

        /// <summary>
        /// Order matters here. Scene-bound managers are initialised first. Then either the new-game
        /// setup runs or the saved data is read, cross-referenced and initialised. HideInit, the
        /// panels and direction playback run on both paths, and loadComplete is set last so Update
        /// starts only once all of this is done.
        /// </summary>
        private void OnSceneLoaded(Scene scence, LoadSceneMode mod)
        {
            tardePortManager.Init();
            directionManager.Init();
            gameCameraManager.Init();
            actorManager.Init();
            animalManager.Init();
            globalMapManager.Init();
            buildingManager.Init();
            bubbleManager.Init();
            handBookManager.Init();
            shelvesManager.Init();

            // The data and achievement managers are initialised after the scene-bound ones and
            // before either branch, because both branches call into them.
            gameDataManager.Init();
            achievementManager.Init();
            if (TransientSingleton<NewGameData>.CurrentInstance != null)
            {
                achievementManager.NewGame();
                gameDataManager.NewGame();
                globalMapManager.NewGame();
                bubbleManager.NewGame();
                timeManager.NewGame();
                hintManager.NewGame();
                weatherManager.NewGame();
                tardePortManager.NewGame();
                shelvesManager.NewGame();
                directionManager.NewGame();
                buildingManager.NewGame();
                // The shop and building-shop managers are only initialised on the new-game path.
                // When loading, they get their state from Serialize instead.
                shopManager.Init();
                buildingShopManager.Init();
                idManager.InitLater();
                gameCameraManager.NewGame();
                // The NewGameData is destroyed once the new-game setup has used it.
                TransientSingleton<NewGameData>.CurrentInstance.Destroy();
            }
            else if (mRootNode != null)
            {
                // Things are linked and initialised only after every manager has read its node.
                // That way, references between things and later Init calls see fully loaded data.
                Serialize(mRootNode as System.Xml.XmlElement);
                idManager.CrossReference();
                idManager.InitLater();
                actorManager.HotUpdate();
                // The parsed root is dropped and FileManager is told that loading has ended, once
                // the restore is complete. If neither branch ran, the managers keep only their
                // Init state.
                mRootNode = null;
                Singleton<FileManager>.Instance.EndLoad();
            }

            // Runs on both the new-game and the load path, after the map state is in place.
            globalMapManager.HideInit();

            Singleton<UIManager>.Instance.GetPanel<UnlockArrowPanel>().Show();
            Singleton<UIManager>.Instance.GetPanel<HUDPanel>().Show();
            Singleton<UIManager>.Instance.GetPanel<GamePanel>().Show();
            directionManager.Play();
            loadComplete = true;
        }

        /// <summary>
        /// Ignored until loading has completed, so InputManager only receives focus changes once
        /// the game is running.
        /// </summary>
        public void ApplicationFocus(bool focusStatus)
        {
            if (loadComplete)
            {
                Singleton<InputManager>.Instance.ApplicationFocus(focusStatus);
            }
        }

        public override void Update(float deltaTime)
        {
            // A paused UI freezes all per-frame game logic, including input, the animal tick and
            // the screenshot toggle.
            if (loadComplete && !Singleton<UIManager>.Instance.Paused)
            {
                Singleton<InputManager>.Instance.Update(deltaTime);
                Singleton<CombineManager>.Instance.Update(deltaTime);
                timeManager.Update(deltaTime);
                weatherManager.Update(deltaTime);
                tardePortManager.Update(deltaTime);
                buildingManager.Update(deltaTime);
                directionManager.Update(deltaTime);
                shelvesManager.Update(deltaTime);

                shopManager.Update(deltaTime);
                buildingShopManager.Update(deltaTime);
                gameDataManager.Update(deltaTime);

                actorManager.Update(deltaTime);
                animalManager.Update(deltaTime);
                Singleton<SunManager>.Instance.Update(deltaTime);
                Singleton<AutoCollectionManager>.Instance.Update(deltaTime);

                jobManager.Update(deltaTime);
                bagManager.Update(deltaTime);
                towerManager.Update(deltaTime);
                exploringlyManager.Update(deltaTime);
                gameCameraManager.Update(deltaTime);

                // Worked example at 0.016 s frames: time climbs 0, 0.016, … up to 0.112. On the
                // next frame time is not below 0.1, so it becomes 0.112 + 0.016 − 0.1 = 0.028 and
                // Tick01Min fires once. The leftover is kept, and the tick can fire at most once
                // per frame.
                if (time < 0.1f)
                {
                    time += deltaTime;
                }
                else
                {
                    time += deltaTime - 0.1f;
                    animalManager.Tick01Min();
                }

                // The screenshot key binding toggles the game panel's visibility. It neither
                // captures nor saves an image here.
                if (Singleton<KeyBindingManager>.Instance.GetBinding(ActionType.ScreenShot).KeyDown())
                {
                    if (Singleton<UIManager>.Instance.GetPanel<GamePanel>().IsShowing)
                    {
                        Singleton<UIManager>.Instance.GetPanel<GamePanel>().Close();
                    }
                    else
                    {
                        Singleton<UIManager>.Instance.GetPanel<GamePanel>().Show();
                    }
                }
            }
        }

        /// <summary>
        /// This is not gated by loadComplete or by the UI pause, so a requested save is still
        /// written while the game is paused.
        /// </summary>
        public override void FixedUpdate(float deltaTime)
        {
            gameCameraManager.FixedUpdate(deltaTime);

            CheckSaveGame();
        }

        public override void OnGUI(float deltaTime)
        {
            gameCameraManager.OnGUI(deltaTime);
        }

        /// <summary>
        /// 检查保存游戏
        /// </summary>
        private void CheckSaveGame()
        {
            // The save goes to FileManager's current save path. The flag is cleared only after
            // SaveGame returns.
            if (needSave)
            {
                Singleton<FileManager>.Instance.SaveGame(Singleton<FileManager>.Instance.GetSavePath());
                needSave = false;
            }
        }

        /// <summary>
        /// The scene-loaded handler is removed first, so a later scene load can no longer run this
        /// state's setup.
        /// </summary>
        public override void Destroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Singleton<UIManager>.Instance.Clear();
            Singleton<InputManager>.Instance.Destroy();
            hintManager.Destroy();
            gameCameraManager.Destroy();
            timeManager.Destroy();
            weatherManager.Destroy();
            idManager.Destroy();
            towerManager.Destroy();
            exploringlyManager.Destroy();
            jobManager.Destroy();
            shelvesManager.Destroy();
            bagManager.Destroy();
            handBookManager.Destroy();
            buildingManager.Destroy();
            directionManager.Destroy();
            museumManager.Destroy();
            shopManager.Destroy();
            buildingShopManager.Destroy();
            actorManager.Destroy();
            animalManager.Destroy();
            globalMapManager.Destroy();
            bubbleManager.Destroy();
            Singleton<SunManager>.Instance.Destroy();
            gameDataManager.Destroy();
            achievementManager.Destroy();
            Singleton<AutoCollectionManager>.Instance.Destroy();
        }
        #endregion
        #region 功能
        public bool IsSaveAllowed()
        {
            return true;
        }
        public void OnQuickSave()
        {
            if (IsSaveAllowed() == false)
            {
                return;
            }
        }
        public void OnSaveGame()
        {
            if (IsSaveAllowed() == false)
            {
                return;
            }
        }
        /// <summary>
        /// Each manager reads or writes the child node named after its runtime type name, so
        /// renaming a manager class changes which node it uses. HintManager's node comes after
        /// BuildingManager's because its fallback reads the static buildings.
        /// </summary>
        public void Serialize(System.Xml.XmlElement rootNode)
        {
            timeManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, timeManager.GetType().Name));
            weatherManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, weatherManager.GetType().Name));
            idManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, idManager.GetType().Name));
            towerManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, towerManager.GetType().Name));
            shelvesManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, shelvesManager.GetType().Name));
            bagManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, bagManager.GetType().Name));
            handBookManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, handBookManager.GetType().Name));
            tardePortManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, tardePortManager.GetType().Name));
            globalMapManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, globalMapManager.GetType().Name));
            bubbleManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, bubbleManager.GetType().Name));
            directionManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, directionManager.GetType().Name));
            museumManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, museumManager.GetType().Name));
            actorManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, actorManager.GetType().Name));
            animalManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, animalManager.GetType().Name));

            buildingManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, buildingManager.GetType().Name));
            shopManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, shopManager.GetType().Name));
            buildingShopManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, buildingShopManager.GetType().Name));
            gameDataManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, gameDataManager.GetType().Name));
            achievementManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, achievementManager.GetType().Name));
            exploringlyManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, exploringlyManager.GetType().Name));
            hintManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, hintManager.GetType().Name));
            gameCameraManager.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, gameCameraManager.GetType().Name));

            // Runs only when loading, and only after every manager has read its node. That lets
            // these three managers resolve references to data read anywhere in the list.
            if (Scribe.mode == LoadSaveMode.Load)
            {
                towerManager.CrossReference();
                exploringlyManager.CrossReference();
                achievementManager.CrossReference();
            }
        }
        #endregion
    }
}
