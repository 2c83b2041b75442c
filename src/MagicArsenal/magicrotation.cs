/*
 * Spins this object each frame by rotateVector degrees per second, about its local axes or the
 * world axes as rotateSpace selects.
 */
using UnityEngine;

namespace MagicArsenal
{
    public class MagicRotation : MonoBehaviour
    {
        public enum spaceEnum
        {
            Local,
            World
        };
        public spaceEnum rotateSpace;

        [Header("Rotate axises by degrees per second")]
        public Vector3 rotateVector = Vector3.zero;

        void Start()
        {

        }

        void Update()
        {
            if (rotateSpace == spaceEnum.Local)
            {
                // Scaling by Time.deltaTime keeps the rate independent of frame rate: (0, 90, 0)
                // turns 90 degrees about y each second.
                transform.Rotate(rotateVector * Time.deltaTime);
            }
            if (rotateSpace == spaceEnum.World)
            {
                transform.Rotate(rotateVector * Time.deltaTime, Space.World);
            }
        }
    }
}
