/*
 * Component holding a Bubble and the sprite renderer for its icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Valvara.Util;

namespace Valvara
{
    
    public class ThingCom_Bubble : ThingCom
    {
        public Bubble bubble;
        
        public SpriteRenderer icon;
    }
    
    
}
