/*
 * Drives the main game camera. It creates the camera from a quality-specific prefab and turns
 * mouse, key, scroll and screen-edge input into per-axis acceleration. It then pans and zooms the
 * camera (through orthographicSize) and clamps it within the current map's terrain. OnGUI stores
 * the mouse drag; FixedUpdate adds that drag, keys, the scroll value read by Update, middle-button
 * rotation and edge scrolling to mAcceleration, then damps it; Update moves by the result.
 * Transition and Unfocus start a timed interpolation between two transforms, which Update
 * advances.
 */
using UnityEngine;
using System.Xml;
using Valvara.Util;

namespace Valvara.Manager
{
	public class GameCameraManager : TransientSingleton<GameCameraManager>
	{
		/// <summary>
		/// Set by Change; Update clamps the camera to its terrain bounds only when it is not null.
		/// </summary>
		private MapManager curMapManager;

		// Camera object.
		public GameObject mMainCamera;

		// Current state.
		public CameraState state;

		// The height multiplier when zooming.
		private const float MinHeight = 8.0f;
		/// <summary>
		/// Also serves as the height change speed per second in FixedUpdate and as the back-off
		/// distance in ScrollToPosition.
		/// </summary>
		private const float MaxHeight = 30.0f;

		// The camera's angle on the vertical axis.
		private const float VerticalAngle = 45f;

		// Camera movement constants.
		public const float DefaultHeight = 21.0f;

		// Camera state.
		private SimpleTransform mTargetTransform;
		private SimpleTransform mSourceTransform;
		private SimpleTransform mCurrentTransform = new SimpleTransform();
		/// <summary>
		/// Progress of the current transition from 0 to 1; at 1 or more no transition is running.
		/// </summary>
		private float mCameraTransition = 1f;
		private float mTransitionTime = 0f;

		private float mCurrentHeight = 16f;
		private float mTargetHeight = 16f;

		/// <summary>
		/// x and y are pan speeds and z is zoom speed; each is clamped to plus or minus the speed
		/// limit at the end of every FixedUpdate.
		/// </summary>
		private Vector3 mAcceleration = Vector3.zero;

		// Locked camera mode.
		private bool mLocked = false;
		private bool mZoomLocked = false;

		// The camera's rotation speed.
		private float mRotationAcceleration = 0f;

		// Last mouse position.
		private float mPreviousMouseX = 0f;

		private bool mCapsLock = false;

		/// <summary>
		/// Carries scroll input from Update to the next FixedUpdate. Update reads the wheel only
		/// after FixedUpdate has reset this to 0.
		/// </summary>
		private float mZoomAxis;


		public static readonly Quaternion StartupOrientation = Quaternion.Euler(VerticalAngle, 180, 0);
		#region MainCamera

		/// <summary>
		/// The prefab name ends with the active quality level's name, so each quality level needs
		/// its own camera prefab.
		/// </summary>
		private GameObject CreateMainCamera()
		{
			string qualityName= QualitySettings.names[QualitySettings.GetQualityLevel()];
			
			GameObject mainCamera = ResourceUtil.Instantiate<GameObject>("Prefab/Camera/PrefabCamera"+qualityName);
			
			mainCamera.transform.position = new Vector3(0, 10, -5);
			return mainCamera;
		}

		#endregion

		#region IManager

		public void Init()
		{
			mMainCamera = CreateMainCamera();
			mMainCamera.AddComponent<AudioListener>();
		}
		
		public void Show(bool show)
		{
			mMainCamera.SetActive(show);
		}

		public void NewGame()
		{
			
		}

		Vector2 drag;
		/// <summary>
		/// Keeps only the latest drag delta. A press or release clears it, so an old drag is not
		/// applied after the button goes up.
		/// </summary>
		public void OnGUI(float timeStep)
		{
			if(Event.current.type==EventType.MouseDown)
			{
				drag=Vector2.zero;
			}
			if(Event.current.type==EventType.MouseUp)
			{
				drag=Vector2.zero;
			}
			if(Event.current.type==EventType.MouseDrag)
			{
				drag=Event.current.delta;
			}
		}

		public void FixedUpdate(float timeStep)
		{
			if (mMainCamera==null)
			{
				return;
			}
			
			// Rates scale with the step. For example, timeStep 0.02 gives 0.12 for movement and
			// 0.2 for zoom and rotation.
			float accelerationSpeed=timeStep*6.0f;
			float zoomAccelerationSpeed=timeStep*10f;
			float rotationAccelerationSpeed=timeStep*10;

			// Smooth camera height.
			GameState GameState=Singleton<GameManager>.Instance.GetGameState();
			if (mTargetHeight!=mCurrentHeight)
			{
				// Moves toward the target at MaxHeight units per second (0.6 per step at timeStep
				// 0.02) and snaps once within 0.5.
				mCurrentHeight+=Mathf.Sign(mTargetHeight-mCurrentHeight)*timeStep*MaxHeight;
				
				if (Mathf.Abs(mCurrentHeight-mTargetHeight)<0.5f)
				{
					mCurrentHeight=mTargetHeight;
				}
			}

			// Camera acceleration and speed limitation.
			if (GameState!=null && !mLocked)
			{
			
			var keyBindingManager=Singleton<KeyBindingManager>.Instance;

						
					// Drag and key panning are skipped while exactly one touch is moving.
					if (Input.touchCount!=1 || Input.GetTouch(0).phase!=TouchPhase.Moved)
					{
						if (Input.GetMouseButton(1))
						{
							// A right-button drag counts only beyond 5 pixels and is consumed once
							// applied; x is applied with the opposite sign.
							if(drag.magnitude>5f)
							{
								mAcceleration.x-=drag.x*0.01f;
								mAcceleration.y+=drag.y*0.01f;
								drag=Vector2.zero;
							}
						}
						
						mAcceleration.x+=keyBindingManager.GetCompositeAxis(ActionType.CameraMoveLeft, ActionType.CameraMoveRight)*accelerationSpeed;
						
						mAcceleration.y += keyBindingManager.GetCompositeAxis(ActionType.CameraMoveBack, ActionType.CameraMoveForward)*accelerationSpeed;
					
						if(mAcceleration.magnitude>0.5f)
						{
						TransientSingleton<DirectionManager>.CurrentInstance.KeyNext("Dir_Move");
						}
					}
					
					if (!mZoomLocked)
					{
						mAcceleration.z-=mZoomAxis*zoomAccelerationSpeed;
					}

					float mouseDeltaX=(Input.mousePosition.x-mPreviousMouseX);
					if (Input.GetMouseButton(2) && Mathf.Abs(mouseDeltaX)>Mathf.Epsilon)
					{
						mRotationAcceleration+=rotationAccelerationSpeed*mouseDeltaX*0.1f;
					}

					if (Singleton<SettingManager>.Instance.scrollView)
					{
						// The edge band is 5% of screen height on every side, for example 54
						// pixels at 1080. The pointer must stay in it for over 0.5 seconds,
						// counted in outTime, before scrolling starts.
						float edgeSize=Screen.height*0.05f;
						if (Input.mousePosition.x<edgeSize || Input.mousePosition.x>Screen.width-edgeSize || Input.mousePosition.y<edgeSize || Input.mousePosition.y>Screen.height-edgeSize)
						{
							outTime+=timeStep;
						}
						else
						{
							outTime=0;
						}

						if(outTime>0.5f)
						{
						if (Input.mousePosition.x<edgeSize)
						{
							mAcceleration.x-=accelerationSpeed;
						}
						else if (Input.mousePosition.x>Screen.width-edgeSize)
						{
							mAcceleration.x+=accelerationSpeed;
						}
						if (Input.mousePosition.y<edgeSize)
						{
							mAcceleration.y-=accelerationSpeed;
						}
						else if (Input.mousePosition.y>Screen.height-edgeSize)
						{
							mAcceleration.y+=accelerationSpeed;
						}
					}
					}

					// Shift or mCapsLock lowers the limit to 0.25. Each component first loses a
					// step-scaled share of itself; for example, x of 1 at rate 0.12 becomes 0.88
					// before clamping.
					float speedLimit=(((Input.GetKey(KeyCode.LeftShift) || mCapsLock)) ? 0.25f : 1);
					mAcceleration.x=Mathf.Clamp(mAcceleration.x-(mAcceleration.x*accelerationSpeed), -speedLimit, speedLimit);
					mAcceleration.z=Mathf.Clamp(mAcceleration.z-(mAcceleration.z*accelerationSpeed), -speedLimit, speedLimit);
					mAcceleration.y=Mathf.Clamp(mAcceleration.y-(mAcceleration.y*zoomAccelerationSpeed), -speedLimit, speedLimit);
					
					mRotationAcceleration=Mathf.Clamp(mRotationAcceleration-(mRotationAcceleration*rotationAccelerationSpeed), -speedLimit, speedLimit);
					
			}
			else
			{
				// When locked or with no game state, all motion stops at once.
				mAcceleration=Vector3.zero;
				mRotationAcceleration=0;
			}

			mPreviousMouseX=Input.mousePosition.x;
			mZoomAxis=0;

		}
		#endregion

		/// <summary>
		/// Within 10 pixels of a screen edge, pushes the pan by 5 units per second scaled by the
		/// frame time.
		/// </summary>
		public void KeepInCamera(Vector3 mousePosition)
		{
			if (mousePosition.x<10)
			{
				mAcceleration.x-=5*Time.deltaTime;
			}
			if (mousePosition.x>Screen.width-10)
			{
				mAcceleration.x+=5*Time.deltaTime;
			}
			if (mousePosition.y<10)
			{
				mAcceleration.y-=5*Time.deltaTime;
			}
			if (mousePosition.y>Screen.height-10)
			{
				mAcceleration.y+=5*Time.deltaTime;
			}
		}

		//相机移动
		float outTime;

		public void Update(float timeStep)
		{
			if (mMainCamera==null)
			{
				return;
			}
			
			// Input is ignored while the pointer is outside the window or the UI asks the camera
			// to ignore it.
			if(MouseOut)
			{
				return;
			}
			
			if (Singleton<UIManager>.Instance.IgnoreCamera)
			{
				return;
			}
			
			if (mZoomAxis==0)
			mZoomAxis=Input.GetAxis("Mouse ScrollWheel");

			if (Mathf.Abs(mZoomAxis)>0.05f)
			{
				TransientSingleton<DirectionManager>.CurrentInstance.KeyNext("Dir_Wheel");
			}
			#region FixedUpdate

			if (Singleton<GameManager>.Instance.GetGameState()!=null)
			{
				if (!mLocked)
				{
					float _acceX=mAcceleration.x;
					float _acceY=mAcceleration.y;

					//缩放
					if (Mathf.Abs(mAcceleration.z)>0.01f)
					{
						// At timeStep 1/60 the step is 5, so z of 0.1 adds 0.5 to the size, which
						// stays between 2 and 5.
						float zoomStep=Mathf.Clamp(60*timeStep,0.01f,100)*5;
						float orthographicSize=Mathf.Clamp(mMainCamera.GetComponent<Camera>().orthographicSize+mAcceleration.z*zoomStep,2,5);
						mMainCamera.GetComponent<Camera>().orthographicSize=orthographicSize;
					}
					
					Transform trans=mMainCamera.transform;
					//移动
					if (Mathf.Abs(_acceX)>0.01f&&Mathf.Abs(_acceX)>0.001f)
					{
						// Pans along the camera's right and up directions flattened onto the XY
						// plane, at 20 units per second for acceleration 1.
						trans.position+=new Vector3(trans.right.x,trans.right.y,0f)*_acceX*timeStep*20;
					}
					if (Mathf.Abs(_acceY)>0.01f&&Mathf.Abs(_acceY)>0.001f)
					{
						trans.position+=new Vector3(trans.up.x,trans.up.y,0f)*_acceY*timeStep*20;
					}
					
					float og=mMainCamera.GetComponent<Camera>().orthographicSize;
					
					if(curMapManager!=null)
					{
					// Keeps the view inside the terrain: the vertical margin is the orthographic
					// size and the horizontal margin is that size times the aspect ratio. For
					// example, size 3 at 16:9 leaves 5.33; z stays at -5.
					trans.position=new Vector3(
						Mathf.Clamp(trans.position.x,curMapManager.terrain.min.x+og*Screen.width/Screen.height,curMapManager.terrain.max.x-og*Screen.width/Screen.height),
						Mathf.Clamp(trans.position.y,curMapManager.terrain.min.y+og,curMapManager.terrain.max.y-og),
						-5);
					}
				}
			}
			#endregion

			//过度限制
			if (mCameraTransition<1.0f)
			{
				//lerp
				if (mTransitionTime==0)
				{
					// A zero duration jumps straight to the target.
					mCameraTransition=1;
				}
				else
				{
					// For example, timeStep 0.02 in a 1 second transition adds 0.02 per frame, so
					// it finishes after 50 frames.
					float rate=timeStep/mTransitionTime;
					mCameraTransition+=rate;
				}
				
				mCurrentTransform.interpolate(mSourceTransform, mTargetTransform, mCameraTransition);
				mCurrentTransform.apply(mMainCamera.transform);
			}
		}
		
		bool MouseOut
		{
			get
			{
				
				//相机移动超出屏幕，禁止操作
				if (Input.mousePosition.x<0)
				{
					return true;
				}
				
				if (Input.mousePosition.x>Screen.width)
				{
					return true;
				}
				
				if (Input.mousePosition.y<0)
				{
					return true;
				}
				
				if (Input.mousePosition.y>Screen.height)
				{
					return true;
				}
				
				
				return false;
			}
		}
		
		/// <summary>
		/// Keeps the camera height, takes the target's x and z, then backs off by MaxHeight along
		/// the horizontal forward direction, animating over 1 second; ignored while locked.
		/// </summary>
		public void ScrollToPosition(Vector3 targetPosition)
		{
			if (!mLocked)
			{
				Vector3 targetNormalizedPosition=mMainCamera.transform.position;
				
				Vector3 forward=mMainCamera.transform.forward;
				forward.y=0;
				forward.Normalize();
				
				targetNormalizedPosition.x=targetPosition.x;
				targetNormalizedPosition.z=targetPosition.z;
				
				targetNormalizedPosition-=forward*MaxHeight;
				Transition(new SimpleTransform(targetNormalizedPosition, mMainCamera.transform.rotation), 1.0f);
			}
		}

		/// <summary>
		/// Jumps to the terrain's CameraPos child and shows the weather effect only on the main
		/// map.
		/// </summary>
		public void Change(MapManager curMapManager)
		{
			this.curMapManager=curMapManager;
			ToPosition(curMapManager.terrain.transform.Find("CameraPos").transform.position);
			
			if(weather!=null)
			{
				weather.SetActive(TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap);
			}
		}
		
		/// <summary>
		/// Moves instantly in the XY plane with z fixed at -5; ignored while locked.
		/// </summary>
		public void ToPosition(Vector3 targetPosition)
		{
			if (!mLocked)
			{
				Vector3 targetNormalizedPosition=mMainCamera.transform.position;
				targetNormalizedPosition.x=targetPosition.x;
				targetNormalizedPosition.y=targetPosition.y;
				targetNormalizedPosition.z=-5;
				mMainCamera.transform.position=targetNormalizedPosition;
			}
		}

		/// <summary>
		/// Returns to the transform captured when the last Transition started.
		/// </summary>
		public void Unfocus()
		{
			mLocked=false;
			Transition(mSourceTransform, 1);
		}

		/// <summary>
		/// Stops zooming, raises the target height to at least DefaultHeight, and makes FixedUpdate
		/// ignore scroll input until UnlockZoom.
		/// </summary>
		public void LockZoom()
		{
			mAcceleration.z=0;
			if (mCurrentHeight<DefaultHeight)
			{
				mTargetHeight = DefaultHeight;
			}
			mZoomLocked=true;
		}
		
		public void UnlockZoom()
		{
			mZoomLocked=false;
		}

		/// <summary>
		/// Captures the camera's current transform as the start; Update then interpolates toward
		/// targetTransform over time seconds.
		/// </summary>
		public void Transition(SimpleTransform targetTransform, float time)
		{
			mCameraTransition=0;
			mTransitionTime=time;
			
			mSourceTransform=new SimpleTransform(mMainCamera.transform);
			
			mTargetTransform=targetTransform;
		}
		
		public Transform GetTransform()
		{
			return mMainCamera.transform;
		}
		
		public Vector3 GetPosition()
		{
			return mMainCamera.transform.position;
		}
		
		/// <summary>
		/// Maps camera y from 8 to 30 onto 0 to 1, for example y of 19 gives 0.5; Scale below does
		/// the inverse for the target height.
		/// </summary>
		public float GetHeightRatio()
		{
			return Mathf.Clamp01(((mMainCamera.transform.position.y-MinHeight)/22.0f));
		}
		
		public void Scale(float scale)
		{
			mTargetHeight=MinHeight+scale*22;
		}
		
		public void SetHight(float scale)
		{
		}
		
		GameObject weather;
		
		/// <summary>
		/// Destroys any earlier effect. The new one, if effect is not empty, is parented to the
		/// camera so it moves with the view.
		/// </summary>
		public void ChangeWeather(WeatherConfig weatherConfig)
		{
			if(weather!=null)
			{
				GameObject.Destroy(weather);
			}
			
			if (!string.IsNullOrEmpty(weatherConfig.effect))
			{
			weather=ResourceUtil.Instantiate<GameObject>(weatherConfig.effect);
			weather.transform.SetParent(mMainCamera.transform);
			weather.transform.localPosition=weatherConfig.pos;
				
				weather.SetActive(TransientSingleton<GlobalMapManager>.CurrentInstance.IsMainMap);
			}
		}

		#region ISerializeInterface
		// Serializable
		public void Serialize(XmlElement rootNode)
		{
			
		}
		#endregion
	}
}
