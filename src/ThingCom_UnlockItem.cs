/*
 * Component that carries only a sun value set on the object.
 */
namespace Valvara
{
    public class ThingCom_UnlockItem : ThingCom
    {
        public int sun;
    }
}
