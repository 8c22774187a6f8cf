using UnityEngine;
using UnityEngine.UI;
using Valvara.Util;

namespace Valvara
{
    
    public class Bubble
    {
        //幅高
        public Vector2 size;

        public Bubble(Vector2 size)
        {
            this.size = size;
        }
    }
    public class ThingCom_Bubble : ThingCom
    {
        public Bubble bubble;
        
        public SpriteRenderer icon;
    }
    
    
}
