/*
 * Stores a world-space position and rotation apart from any Transform, so that poses can be
 * captured, blended and written back. A pose comes from a Transform or from given values.
 * interpolate overwrites it with a blend of two other poses, focusOn moves it to face a point, and
 * apply copies it onto a Transform's world position and rotation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Valvara
{
    public class SimpleTransform
    {
        public SimpleTransform( )
        {
            
        }
        public SimpleTransform( Vector3 position, Quaternion orientation )
        {
            this.mPosition = position;
            this.mOrientation = orientation;
        }

        public SimpleTransform( Transform transform )
        {
            this.mPosition = transform.position;
            this.mOrientation = transform.rotation;
        }

        public Vector3 getPosition( )
        {
            return this.mPosition;
        }
        public Quaternion getRotation( )
        {
            return this.mOrientation;
        }
        /// <summary>
        /// Vector3.Lerp and Quaternion.Slerp clamp t to 0..1: t 0 gives from, t 1 gives to, and
        /// values outside that range stay at those ends. from and to are only read.
        /// </summary>
        public void interpolate( SimpleTransform from, SimpleTransform to, float t )
        {
            this.mPosition = Vector3.Lerp(from.mPosition, to.mPosition, t);
            this.mOrientation = Quaternion.Slerp(from.mOrientation, to.mOrientation, t);
        }

        public void apply( Transform transform )
        {
            transform.position = this.mPosition;
            transform.rotation = this.mOrientation;
        }
        public void focusOn( Vector3 position, float distance )
        {
            // The offset ignores z, so the pose is pulled back only within the xy plane and ends
            // at the target's z. From (0,0,5) toward (3,4,0) at distance 10, the direction is
            // (0.6,0.8,0), the new position is (-3,-4,0), and the rotation looks along
            // (0.6,0.8,0).
            Vector3 offset= new Vector3(position.x - mPosition.x, position.y - mPosition.y,0);
                Vector3 directionToTarget = offset.normalized;
                this.mPosition = position - (directionToTarget * distance);
                this.mOrientation = Quaternion.LookRotation((position - mPosition).normalized);
        }
        public override String ToString( )
        {
            return "[" + mPosition + ", " + mOrientation + "]";
        }
        private Vector3 mPosition;
        private Quaternion mOrientation;

    }
}
