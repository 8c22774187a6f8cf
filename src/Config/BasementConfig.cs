
namespace Valvara
{
    /// <summary>
    /// Adds no fields; everything comes from Config.
    /// </summary>
    public class BasementConfig : Config
    {
     
    }
}
