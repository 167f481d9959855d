/*
 * Builds the "Loading" scene. After ShipBackgrounds, a plain Canvas holds one LoadingController
 * object, whose fields get a fill Image under FillArea, a loading label, and two hidden groups of
 * two labels each: one for turning on the network and one for a download error.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>"Loading": the object tagged LoadingController with its bar and texts.</summary>
        static void BuildLoading()
        {
            ShipBackgrounds();
            GameObject canvas = Host.Make("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject loading = Host.Make("Loading", canvas.transform);
            loading.tag = "LoadingController";
            LoadingController controller = loading.AddComponent<LoadingController>();
            controller.fillArea = Host.Make("FillArea", loading.transform);
            // The fill is a child of FillArea, so deactivating FillArea hides the fill too.
            controller.loadingFill = Host.Make("Fill", controller.fillArea.transform).AddComponent<Image>();
            controller.loadingText = Host.Label("LoadingText", loading.transform);
            // Both groups start inactive, so their labels show only once a group is turned on.
            controller.turnOnNetTextObjects = Host.Make("TurnOnNet", loading.transform, false);
            controller.turnOnNetText1 = Host.Label("Text1", controller.turnOnNetTextObjects.transform);
            controller.turnOnNetText2 = Host.Label("Text2", controller.turnOnNetTextObjects.transform);
            controller.errorWhileDownloadingTextObjects = Host.Make("ErrorWhileDownloading", loading.transform, false);
            controller.errorText1 = Host.Label("Text1", controller.errorWhileDownloadingTextObjects.transform);
            controller.errorText2 = Host.Label("Text2", controller.errorWhileDownloadingTextObjects.transform);
        }
    }
}
