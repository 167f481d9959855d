using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>A story scene ("scene_..."), the same for each.</summary>
        static void BuildStory()
        {
            GameObject canvas = Host.Make("Canvas");
            canvas.AddComponent<Canvas>();
        }
    }
}
