/*
 * Holds the sex choice made for a new game, kept in a transient singleton.
 */
using Valvara.Manager;
namespace Valvara
{
	public class NewGameData : TransientSingleton<NewGameData>
	{
		public bool sex;

		public NewGameData(bool sex)
		{
			this.sex = sex;
		}
	}
}
