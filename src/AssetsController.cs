/*
 * Keeps one persistent component that makes sure a scene asset bundle is on local storage and, if
 * asked, loads it. CheckAsset waits up to about four seconds for the versions file flag and
 * compares the first character of the net version with the one saved in PlayerPrefs. It then loads
 * the cached file, downloads it through DownloadAssetBundle, or wipes the cache folder and
 * downloads. A download writes the bytes to pathOnDisk and records the new version, and loading
 * goes through LoadBundleFromDiskCoroutine. The progress fields and checkingDone are shared state
 * for callers to poll: checkingDone is false while a check runs and becomes true where the chain
 * ends.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AssetsController : MonoBehaviour {

	/// <summary>
	/// Tag used to find the LoadingController object, and only when the active scene is named
	/// "Loading".
	/// </summary>
	private static readonly string loadingControllerString = "LoadingController";
	private Thread m_DecompressThread;
	public bool decompressDone = false;
	private string pathOnDisk;
	private string url;
	private string pathOnDiskDecompressed;
	public static AssetBundle assetBundleVariable;
	private AssetBundleCreateRequest bundleLoadRequest;
	/// <summary>
	/// Holds the request of the bundle loaded last, so the previous bundle can be unloaded before a
	/// new one replaces it and UnloadSceneAssetBundle can release it.
	/// </summary>
	public AssetBundleCreateRequest backgroundBundleLoadRequest;
	public AssetBundle bundleForLocalBackgrounds;
	public float downloadingProgress = 0f;
	public float loadingProgress = 0f;
	public int decoderProgress;
	/// <summary>
	/// Starts true so nothing waits before the first CheckAsset; callers read it through
	/// GetCheckingDone or getAssetBundle.
	/// </summary>
	public bool checkingDone = true;
	private LoadingController loadingController;
	private static AssetsController _instance;
	public float decompressionProgress = 0f;
	public Coroutine checkAssetCoroutine = null;

	public static AssetsController Instance
	{
		get
		{
			return _instance ;
		}
		private set
		{
			_instance = value;
		}
	}

	/// <summary>
	/// Keeps the first instance across scene loads and destroys any later copy, so a scene that
	/// holds its own copy does not create a second controller.
	/// </summary>
	void Awake()
	{
		if (Instance != null) {
			DestroyImmediate(this.gameObject);
		} 
		else {
			DontDestroyOnLoad(this.gameObject);
			Instance = this;
		}
	}

	//kad se scena učitava provjeravat ce se jel je bundle skinut.
	public IEnumerator CheckAsset(bool loadAfterDownload, string bundleName)
	{ 		
		// When the bundle is to be loaded, the previous one is unloaded with its objects first,
		// because Unity refuses to load the same bundle twice.
		if(loadAfterDownload)
		{
			if(backgroundBundleLoadRequest!=null)
				if(backgroundBundleLoadRequest.assetBundle!=null)
				{
					backgroundBundleLoadRequest.assetBundle.Unload(true);
				}
			backgroundBundleLoadRequest = null;
		}

		checkingDone = false;
		char versionNumberToCompare = '*';
		float secondsToWait = 4f;

		loadingProgress = downloadingProgress = 0f;

		//for checking the file on net:
		while(!GeneralSettings.versionsFileDownloaded)
		{
			// Waits frame by frame, counting scaled frame time, until the versions file flag is
			// set or the four seconds run out; after a timeout it goes on with whatever
			// scenesVersionFromNet holds.
			if(secondsToWait > 0){
				secondsToWait -= Time.deltaTime;
				yield return null;
			}

			else if(secondsToWait <= 0){
				break;
			}
		}

		loadingProgress = 0;

		versionNumberToCompare = GeneralSettings.scenesVersionFromNet;

		url = GeneralSettings.bundleDownloadURL + bundleName + ".unity3d";

		//u temporary folder ide iz nekog razloga
		if(!Directory.Exists(Application.temporaryCachePath + "/Bundles")){
			Directory.CreateDirectory (Application.temporaryCachePath + "/Bundles");
		}

		// For example, a bundleName of scene_1 gives temporaryCachePath +
		// "/Bundles/scene_1.unity3d"; the same path is rebuilt inline in the checks below.
		pathOnDisk = Application.temporaryCachePath + "/Bundles/" + bundleName + ".unity3d";

		// When the net value is '*', any cached file is used as it is, with no version comparison.
		if (versionNumberToCompare == '*') {
			if (System.IO.File.Exists (UnityEngine.Application.temporaryCachePath + "/Bundles/" + bundleName + ".unity3d")) {
				if (loadAfterDownload) {
					LoadBundleFromDisk ();
				} else {
					checkingDone = true;
				}
			} else {
				StartCoroutine (DownloadAssetBundle (loadAfterDownload));
			}
		} else if (versionNumberToCompare == PlayerPrefs.GetString ("CurrentScenesVersion", "0") [0]) {
			if (System.IO.File.Exists (UnityEngine.Application.temporaryCachePath + "/Bundles/" + bundleName + ".unity3d")) {
				if (loadAfterDownload) {
					LoadBundleFromDisk ();
				} else {
					checkingDone = true;
				}
			} else {
				StartCoroutine (DownloadAssetBundle (loadAfterDownload));
			}
		} else {
			// A mismatch deletes every cached bundle, not only this one, before the download
			// starts.
			DeleteAllScenesFromDisk ();
			StartCoroutine (DownloadAssetBundle (loadAfterDownload));
		}
	}

	public IEnumerator DownloadAssetBundle(bool loadAfterDownload)
	{ 
		long freeSpace = GetFreeSpace();

		float startDownloadTime = Time.realtimeSinceStartup;

		WWW www = new WWW(url);
		downloadingProgress = 0f;

		startDownloadTime = Time.realtimeSinceStartup;
		while(!www.isDone)
		{ 

			downloadingProgress = www.progress;

			// A download whose progress is still 0 after six real-time seconds is dropped. In the
			// Loading scene an error text is shown and, two seconds later, the player goes back to
			// the menu. checkingDone is set so that waiting code stops.
			if(Time.realtimeSinceStartup - startDownloadTime > 6f && www.progress == 0)
			{ 
				if(SceneManager.GetActiveScene().name.Equals("Loading")){
					loadingController = GameObject.FindGameObjectWithTag(loadingControllerString).GetComponent<LoadingController>();
					loadingController.TurnOnErrorWhileDownloadingText();
				}

				www.Dispose ();
				www = null;

				yield return new WaitForSeconds(2f);
					
				checkingDone = true;
				if(SceneManager.GetActiveScene().name.Equals("Loading")){
					loadingController.LoadBackToMenu();
				}
				yield break;
			}

			yield return null;
		}

		downloadingProgress = www.progress;

		// On a request error, the Loading scene shows the network text and returns to the menu
		// after two seconds. In other scenes the coroutine just ends with checkingDone set.
		if(www.error!=null)
		{
			www.Dispose ();
            if (SceneManager.GetActiveScene().name.Equals("Loading"))
            {
                loadingController = GameObject.FindGameObjectWithTag(loadingControllerString).GetComponent<LoadingController>();

                loadingController.TurnOnNetText();
                yield return new WaitForSeconds(2f);

                checkingDone = true;
                loadingController.LoadBackToMenu();
            }
            checkingDone = true;
            yield break;
		}

		// The file is written before the version is saved, so an exception while writing leaves
		// the old version recorded.
		File.WriteAllBytes(pathOnDisk, www.bytes);
		PlayerPrefs.SetString("CurrentScenesVersion", GeneralSettings.scenesVersionFromNet.ToString());

		if(loadAfterDownload)
		{
			LoadBundleFromDisk();
		}
		else 
		{
			checkingDone = true;
		}

		// Writes the new version to persistent storage right away, not only on a normal quit.
		PlayerPrefs.Save();

		if(www!=null){
			www.Dispose ();
			www=null;
		}
		GC.Collect ();
	}
		
	public void LoadBundleFromDisk(){
		StartCoroutine (LoadBundleFromDiskCoroutine ());
	}

	/// <summary>
	/// Marks the download as complete and yields one frame before unloading the previous bundle and
	/// starting the asynchronous load. loadingProgress follows the request's progress from 0 to 1,
	/// and checkingDone is set only once the request is done.
	/// </summary>
	public IEnumerator LoadBundleFromDiskCoroutine(){

		downloadingProgress = 1.0f;
		yield return null;

		//na ovaj nacin se oslobada Image
		if(backgroundBundleLoadRequest!=null){
			if(backgroundBundleLoadRequest.assetBundle!=null){
				backgroundBundleLoadRequest.assetBundle.Unload (true);
			}
		}

		bundleLoadRequest = AssetBundle.LoadFromFileAsync(pathOnDisk);
		backgroundBundleLoadRequest = bundleLoadRequest;
		bundleForLocalBackgrounds = backgroundBundleLoadRequest.assetBundle;

		while(!bundleLoadRequest.isDone)
		{
			loadingProgress = bundleLoadRequest.progress;
			yield return null;
		}
		loadingProgress = bundleLoadRequest.progress;
		checkingDone = true;

		GC.Collect ();
	}
		
	/// <summary>
	/// Returns null while a check is running, so callers cannot take a bundle in the middle of a
	/// load.
	/// </summary>
	public AssetBundle getAssetBundle()
	{
		if(!checkingDone)
			return null;
		else
			return assetBundleVariable;
	}

	public bool GetCheckingDone()
	{ 
		return checkingDone;
	}

	/// <summary>
	/// Does nothing when no request is held. Otherwise it deletes the decompressed file when that
	/// path is set, unloads the bundle with its objects and frees assets that nothing uses any
	/// more.
	/// </summary>
	public void UnloadSceneAssetBundle()
	{ 
		if(backgroundBundleLoadRequest != null)
		{
			if(!string.IsNullOrEmpty(pathOnDiskDecompressed))
				File.Delete(pathOnDiskDecompressed);
			backgroundBundleLoadRequest.assetBundle.Unload(true);
			backgroundBundleLoadRequest = null;

			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	public void DeleteAssetBundleFromDisk(string path)
	{ 
		if(System.IO.File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// Deletes every file in the Bundles cache folder; GetFiles throws if the folder is missing,
	/// and CheckAsset creates it before calling this.
	/// </summary>
	public void DeleteAllScenesFromDisk(){
		string[] scenesForDelete = System.IO.Directory.GetFiles(Application.temporaryCachePath + "/Bundles");
		foreach(string file in scenesForDelete){
			File.Delete(file);
		}
	}


	/// <summary>
	/// Gets free bytes at the cache path from Android StatFs as block size times available blocks,
	/// for example 4096 × 1,000,000 = 4,096,000,000. It works only where the Android Java bridge is
	/// available.
	/// </summary>
	public long GetFreeSpace()
	{ 
		using(AndroidJavaObject stat = new AndroidJavaObject("android.os.StatFs", Application.temporaryCachePath))
		{
			// Before API 18 only int values are given; they are widened to long before multiplying,
			// so big storage sizes do not wrap.
			if(AndroidNativeFunctions.GetDeviceInfo().SDK < 18)
			{
				return Convert.ToInt64(stat.Call<int>("getBlockSize")) * stat.Call<int>("getAvailableBlocks");
			}
			else
			{
				return stat.Call<long>("getBlockSizeLong") * stat.Call<long>("getAvailableBlocksLong");
			}
		}
	}

	//is there cp bundle already downloaded and thus cached?
	public bool CheckIfCrosspromoCached()
	{
		// Looks for cp.unity3d in the cache root, not in the Bundles folder that scene bundles
		// use.
		if(System.IO.File.Exists(Application.temporaryCachePath + "/cp.unity3d"))
		{
			return true;
		}

		return false;
	}
}
