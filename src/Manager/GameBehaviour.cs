/*
 * Unity component that survives scene loads and sets up the screen, frame rate and cursor on
 * Awake. It forwards Start, focus changes, FixedUpdate, Update and OnGUI to GameManager, which
 * passes them on to the current game state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
namespace Valvara.Manager
{
	public class GameBehaviour:MonoBehaviour
	{
		public Texture2D[] cursors;
		public TMP_FontAsset tMP_FontAsset_CN;
		public TMP_FontAsset tMP_FontAsset_EN;
        public TMP_FontAsset tMP_FontAsset_CN_MB;
        public TMP_FontAsset tMP_FontAsset_EN_MB;
        public TMP_FontAsset tMP_FontAsset_CN_MB2;
        public TMP_FontAsset tMP_FontAsset_EN_MB2;
		void Awake ()
		{
			DontDestroyOnLoad(gameObject);
			
			Singleton<SettingManager>.Instance.UpdateResolution();
			
			// Auto-rotation is limited to the two landscape orientations.
			Screen.orientation= ScreenOrientation.AutoRotation;
			Screen.autorotateToLandscapeLeft=true;
			Screen.autorotateToLandscapeRight=true;
			Screen.autorotateToPortrait=false;
			Screen.autorotateToPortraitUpsideDown=false;
			
			Screen.sleepTimeout=SleepTimeout.NeverSleep;
			
			//游戏帧数不受液晶刷新频率限制  防止高刷
			Application.targetFrameRate = -1;

			//初始化 光标
			Singleton<InputManager>.Instance.cursors = cursors;
			
		}
		
		void Start()
		{
			Singleton<GameManager>.Instance.Init();
		}
		
		void OnApplicationFocus(bool focusStatus)
		{
			Singleton<GameManager>.Instance.ApplicationFocus(focusStatus);
		}

		void FixedUpdate()
		{
			Singleton<GameManager>.Instance.FixedUpdate();
		}
		
		void Update()
		{
			Singleton<GameManager>.Instance.Update();
			
			// cursors[0] is shown while the pointer is over a UI element and cursors[1] elsewhere,
			// so the array needs at least two textures.
			if (EventSystem.current.IsPointerOverGameObject())
			{
				Cursor.SetCursor(cursors[0], Vector2.zero, CursorMode.Auto);
			}
			else
			{
				Cursor.SetCursor(cursors[1], Vector2.zero, CursorMode.Auto);
			}
		}
		
		void OnGUI()
		{
			Singleton<GameManager>.Instance.OnGUI();
		}
	}
}
