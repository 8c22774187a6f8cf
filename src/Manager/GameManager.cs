/*
 * Owns the current game state and forwards the frame loop to it, ticking the UI, music and audio
 * managers first on each Update. NewGame and LoadGame both switch to a fresh GameStateGame.
 */
using Valvara.Util;

namespace Valvara.Manager
{
	public class GameManager:Singleton<GameManager>
	{
		public void Init()
		{
			SetState(new GameStateInit());
		}

		#region GameState

		// State.
		private GameState mGameState;

		/// <summary>
		/// Destroys the outgoing state before initializing the new one.
		/// </summary>
		public void SetState(GameState gameState)
		{
			if (mGameState!=null)
			{
				mGameState.Destroy();
			}
			
			mGameState=gameState;
			mGameState.Init();
		}

		public void ApplicationFocus(bool focusStatus)
		{
			if (mGameState is GameStateGame)
			{
				((mGameState as GameStateGame)).ApplicationFocus(focusStatus);
			}
		}

		#endregion

		#region FrameChanged

		/// <summary>
		/// Init must have set mGameState before the first frame.
		/// </summary>
		public void Update()
		{
			Singleton<UIManager>.Instance.Update(UnityEngine.Time.deltaTime);
			Singleton<MusicManager>.Instance.Update(UnityEngine.Time.deltaTime);
			Singleton<AudioManager>.Instance.Update(UnityEngine.Time.deltaTime);

			mGameState.Update(UnityEngine.Time.deltaTime);
		}
		
		public void FixedUpdate()
		{
			// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step.
			mGameState.FixedUpdate(UnityEngine.Time.deltaTime);
		}
		
		public void OnGUI()
		{
			mGameState.OnGUI(UnityEngine.Time.deltaTime);
		}
		
		public GameState GetGameState()
		{
			return mGameState;
		}

		#endregion

		#region Game Control
		
		public void NewGame()
		{
			SetState(new GameStateGame());
			(mGameState as GameStateGame).needSave=true;
		}
		
		/// <summary>
		/// Reads from FileManager.GetSavePath, so cachePath must name the save file first.
		/// </summary>
		public void LoadGame()
		{
			SetState(new GameStateGame());
			(mGameState as GameStateGame).Load(Singleton<FileManager>.Instance.GetSavePath());
		}
		#endregion

		public GameState GetCurrentGameState()
		{
			return mGameState;
		}
	}
}
