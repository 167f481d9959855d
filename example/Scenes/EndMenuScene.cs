using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"EndMenu": shown after the last scene of a chapter.</summary>
        static void BuildEndMenu()
        {
            GameObject canvas = Host.Make("Canvas");
            canvas.AddComponent<Canvas>();
        }
    }
}
