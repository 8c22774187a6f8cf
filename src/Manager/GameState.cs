/*
 * Base for game states: GameManager calls Init on entry and Destroy on exit, and forwards Update,
 * FixedUpdate and OnGUI.
 */
namespace Valvara.Manager
{
	public abstract class GameState
	{
		public virtual void Init()
		{
		}

		public virtual void Destroy()
		{
		}
		
		public virtual void Update(float deltaTime)
		{
		}
		
		public virtual void FixedUpdate(float deltaTime)
		{
		}
		
		public virtual void OnGUI(float deltaTime)
		{
		}
	}
}
