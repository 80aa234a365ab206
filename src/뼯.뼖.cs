using UnityEngine;

namespace 뼯
{
    public static class 뼖
    {
        /// <summary>
        /// The camera's view size in world units: twice its orthographic size high, by its aspect
        /// wide.
        /// </summary>
        public static Vector2 뼯(Camera camera)
        {
            float height = 2f * camera.orthographicSize;
            return new Vector2(height * camera.aspect, height);
        }
    }
}
