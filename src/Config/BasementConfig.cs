using SuperProject;
using Valvara.Data;

namespace Valvara
{
    public class BasementConfig : Config
    {
     
    }
}
