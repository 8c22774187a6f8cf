/*
 * Holds the pending Combine actions created by SetCombine and advances each one per frame until it
 * reports complete.
 */
using System.Collections.Generic;

namespace Valvara.Manager;

public class CombineManager : Singleton<CombineManager>
{
    private readonly List<Combine> combines = new();

    public int LinkMinCount(int count)
    {
        // Returns five when the five-link setting is on or the given count already reaches five,
        // and three otherwise.
        return SettingManager.Instance.fiveToggle || count >= 5 ? 5 : 3;
    }

    public void SetCombine(List<Actor> actorList, AstarClass.Node node)
    {
        combines.Add(new Combine(actorList, node));
    }

    public void Update(float deltaTime)
    {
        for(var i = 0; i < combines.Count; i++)
        {
            if(combines[i].complete)
            {
                // Decrementing i after the removal keeps the next combine from being skipped.
                combines.RemoveAt(i);
                i--;
            }
            else
            {
                combines[i].Update(deltaTime);
            }
        }
    }
}
