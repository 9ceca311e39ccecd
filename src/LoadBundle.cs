/*
 * Keeps one persistent holder of the game's prefabs: intro, map, 15 monster bodies, 15 faces, 5
 * backgrounds and 5 turn screens. Start fills them from Resources and raises m_IsDone, which other
 * scenes poll before moving on. Two coroutines offer a bundle path instead. Each one downloads a
 * platform-specific bundle once, caches it as a local file, and then reopens it from disk. While a
 * download runs, isDownloading tells Update to mirror the request's progress onto a "Progress Bar"
 * slider.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class LoadBundle : MonoBehaviour {
	
	private static LoadBundle _instance;
	/// <summary>
	/// Holds the current request. Update reads its progress, and OnApplicationQuit unloads its
	/// bundle, so it always refers to the latest download or file load.
	/// </summary>
	private WWW www;
	public bool isDownloading = false;
	
	public GameObject m_IntroPref;
	public GameObject m_MapPref;
	public GameObject[] m_MonTypePref;
	public GameObject[] m_MonFacePref;
	public GameObject[] m_BGPref;
	public GameObject[] m_AttackBGPref;
	
	/// <summary>
	/// Set to true once the prefab fields are filled. Logo waits on this flag before leaving its
	/// scene.
	/// </summary>
	public bool m_IsDone = false;
	
	/// <summary>
	/// Lazily finds an existing LoadBundle in the scene. If there is none, it creates a GameObject
	/// named LoadBundle with the component attached, so callers never get null.
	/// </summary>
	public static LoadBundle Instance
	{
		get
		{
			if(_instance == null)
			{				
				_instance = FindObjectOfType(typeof(LoadBundle)) as LoadBundle;
				if(_instance == null)
				{					
					_instance = new GameObject("LoadBundle").AddComponent<LoadBundle>();
				}				
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// Keeps the loaded references alive across Application.LoadLevel calls, since later scenes
		// read them through Instance.
		DontDestroyOnLoad(this);
	}
	
	void OnApplicationQuit()
	{
		// Unload(false) frees the bundle's compressed data but leaves objects already loaded from
		// it in place.
		if(www != null)
			www.assetBundle.Unload(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		LoadUpdateRes();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isDownloading)
		{
			GameObject slider = GameObject.Find("Progress Bar");
			// The slider is looked up by name on every frame of the download. Frames without it in
			// the scene are skipped.
			if(slider != null)
			{
				UISlider s = slider.GetComponent<UISlider>();
				s.value = www.progress;
			}
		}
	}
	
	/// <summary>
	/// Clears every cached reference and stops any download coroutine still running on this object.
	/// </summary>
	void OnDestroy()
	{
		m_IntroPref 	= null;
		m_MapPref 	= null;
		
		for(int i=0; i<m_MonTypePref.Length; ++i)
		{
			m_MonTypePref[i] = null;
		}
		
		for(int i=0; i<m_MonFacePref.Length; ++i)
		{
			m_MonFacePref[i] = null;
		}
		
		for(int i=0; i<m_BGPref.Length; ++i)
		{
			m_BGPref[i] = null;
		}
		
		for(int i=0; i<m_AttackBGPref.Length; ++i)
		{
			m_AttackBGPref[i] = null;
		}
		
		
		StopAllCoroutines();	
	}
	
	/// <summary>
	/// Picks a writable folder per platform. On iPhone, the last five characters of dataPath are
	/// dropped, then the last path segment is cut, and Documents is appended. For example,
	/// /a/b/App.app/Data becomes /a/b/App.app, then /a/b, then /a/b/Documents/filename. On Android
	/// the file goes in the parent of persistentDataPath. Elsewhere it goes in the parent of
	/// dataPath.
	/// </summary>
	public string pathForDocumentsFile(string filename)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(Path.Combine(path, "Documents"), filename);
			
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}
		
		string strElse = Application.dataPath;
		strElse = strElse.Substring(0, strElse.LastIndexOf('/'));
		return Path.Combine(strElse, filename);
	}
	
	/// <summary>
	/// Loads everything synchronously from the UpdatesRes folder under Resources, so m_IsDone is
	/// already true by the end of Start. The arrays must already hold at least 15, 15, 5 and 5
	/// slots, or the indexed writes throw.
	/// </summary>
	private void LoadUpdateRes()
	{
		m_IntroPref = Resources.Load("UpdatesRes/Intro") as GameObject;
		m_MapPref = Resources.Load("UpdatesRes/Sprite (Map)") as GameObject;
		
		// Monster slots are grouped in threes per kind: Goblin 0-2, Dragon 3-5, Elf 6-8, Unicorn
		// 9-11 and Devil 12-14. Faces use the same layout.
		m_MonTypePref[0] = Resources.Load("UpdatesRes/Sprite (Goblin)-0") as GameObject;
		m_MonTypePref[1] = Resources.Load("UpdatesRes/Sprite (Goblin)-1") as GameObject;
		m_MonTypePref[2] = Resources.Load("UpdatesRes/Sprite (Goblin)-2") as GameObject;
		
		m_MonTypePref[3] = Resources.Load("UpdatesRes/Sprite (Dragon)-0") as GameObject;
		m_MonTypePref[4] = Resources.Load("UpdatesRes/Sprite (Dragon)-1") as GameObject;
		m_MonTypePref[5] = Resources.Load("UpdatesRes/Sprite (Dragon)-2") as GameObject;
		
		m_MonTypePref[6] = Resources.Load("UpdatesRes/Sprite (Elf)-0") as GameObject;
		m_MonTypePref[7] = Resources.Load("UpdatesRes/Sprite (Elf)-1") as GameObject;
		m_MonTypePref[8] = Resources.Load("UpdatesRes/Sprite (Elf)-2") as GameObject;
		
		m_MonTypePref[9] = Resources.Load("UpdatesRes/Sprite (Unicorn)-0") as GameObject;
		m_MonTypePref[10] = Resources.Load("UpdatesRes/Sprite (Unicorn)-1") as GameObject;
		m_MonTypePref[11] = Resources.Load("UpdatesRes/Sprite (Unicorn)-2") as GameObject;
		
		m_MonTypePref[12] = Resources.Load("UpdatesRes/Sprite (Devil)-0") as GameObject;
		m_MonTypePref[13] = Resources.Load("UpdatesRes/Sprite (Devil)-1") as GameObject;
		m_MonTypePref[14] = Resources.Load("UpdatesRes/Sprite (Devil)-2") as GameObject;
		
		m_MonFacePref[0] = Resources.Load("UpdatesRes/Face (Goblin)-0") as GameObject;
		m_MonFacePref[1] = Resources.Load("UpdatesRes/Face (Goblin)-1") as GameObject;
		m_MonFacePref[2] = Resources.Load("UpdatesRes/Face (Goblin)-2") as GameObject;
		
		m_MonFacePref[3] = Resources.Load("UpdatesRes/Face (Dragon)-0") as GameObject;
		m_MonFacePref[4] = Resources.Load("UpdatesRes/Face (Dragon)-1") as GameObject;
		m_MonFacePref[5] = Resources.Load("UpdatesRes/Face (Dragon)-2") as GameObject;
		
		m_MonFacePref[6] = Resources.Load("UpdatesRes/Face (Elf)-0") as GameObject;
		m_MonFacePref[7] = Resources.Load("UpdatesRes/Face (Elf)-1") as GameObject;
		m_MonFacePref[8] = Resources.Load("UpdatesRes/Face (Elf)-2") as GameObject;
		
		m_MonFacePref[9] = Resources.Load("UpdatesRes/Face (Unicorn)-0") as GameObject;
		m_MonFacePref[10] = Resources.Load("UpdatesRes/Face (Unicorn)-1") as GameObject;
		m_MonFacePref[11] = Resources.Load("UpdatesRes/Face (Unicorn)-2") as GameObject;
		
		m_MonFacePref[12] = Resources.Load("UpdatesRes/Face (Devil)-0") as GameObject;
		m_MonFacePref[13] = Resources.Load("UpdatesRes/Face (Devil)-1") as GameObject;
		m_MonFacePref[14] = Resources.Load("UpdatesRes/Face (Devil)-2") as GameObject;
		
		m_BGPref[0] = Resources.Load("UpdatesRes/IngameBg(Theme1)") as GameObject;
		m_BGPref[1] = Resources.Load("UpdatesRes/IngameBg(Theme2)") as GameObject;
		m_BGPref[2] = Resources.Load("UpdatesRes/IngameBg(Theme3)") as GameObject;
		m_BGPref[3] = Resources.Load("UpdatesRes/IngameBg(Theme4)") as GameObject;
		m_BGPref[4] = Resources.Load("UpdatesRes/IngameBg(Theme5)") as GameObject;
		
		m_AttackBGPref[0] = Resources.Load("UpdatesRes/Turn Screen-theme1") as GameObject;
		m_AttackBGPref[1] = Resources.Load("UpdatesRes/Turn Screen-theme2") as GameObject;
		m_AttackBGPref[2] = Resources.Load("UpdatesRes/Turn Screen-theme3") as GameObject;
		m_AttackBGPref[3] = Resources.Load("UpdatesRes/Turn Screen-theme4") as GameObject;
		m_AttackBGPref[4] = Resources.Load("UpdatesRes/Turn Screen-theme5") as GameObject;
		
		m_IsDone = true;
	}
	
	
	/// <summary>
	/// Downloads only when the cached file is missing. It then always loads from the local file, so
	/// a later run skips the network step.
	/// </summary>
	IEnumerator _LoadBundle1()
	{
		string bundlePath = string.Empty; 
		 
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			bundlePath = "http://bundles.example/chest/ver100(iOS).unity3d"; 
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			bundlePath = "http://bundles.example/chest/ver100(android).unity3d"; 
		}
		else
		{
			bundlePath = "http://bundles.example/chest/ver100.unity3d";
		}
		
		string docPath = pathForDocumentsFile("ver100.unity3d");
		
		Debug.Log(docPath);
		
		FileInfo fInfo = new FileInfo(docPath);	//파일 읽어오기
		
		// Exists 메소드는 파일이 존재하면 True, 없으면 False를 리턴합니다
		if(fInfo.Exists == false)
		{
			//쓰기작업
			www = new WWW(bundlePath);
			// Update reads this flag to drive the progress bar only while the network request is
			// pending.
			isDownloading = true;
			yield return www;
			isDownloading = false;
			
			if(www.isDone)
			{
				// CreateNew throws if the file already exists. That case does not arise here,
				// because this branch runs only when Exists was false.
				FileStream fs = new FileStream(docPath, FileMode.CreateNew);
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(www.bytes);
				w.Close();
				fs.Close();
			}	
		}

		// The bundle is reopened from disk with a file URL rather than reused from the download,
		// so the same loading steps serve both a fresh download and an already cached file.
		www = new WWW("file:///"+docPath);
		yield return www;
		
		if(www.isDone)
		{
			// Asset names inside the bundle match the Resources names used by LoadUpdateRes,
			// without the folder prefix, and fill the same slots.
			m_IntroPref 	= www.assetBundle.Load("Intro", typeof(GameObject)) as GameObject;
			m_MapPref 	= www.assetBundle.Load("Sprite (Map)", typeof(GameObject)) as GameObject;
			m_MonTypePref[0] 	= www.assetBundle.Load("Sprite (Goblin)-0", typeof(GameObject)) as GameObject;
			m_MonTypePref[1] 	= www.assetBundle.Load("Sprite (Goblin)-1", typeof(GameObject)) as GameObject;
			m_MonTypePref[2] 	= www.assetBundle.Load("Sprite (Goblin)-2", typeof(GameObject)) as GameObject;
			m_MonTypePref[3] 	= www.assetBundle.Load("Sprite (Dragon)-0", typeof(GameObject)) as GameObject;
			m_MonTypePref[4] 	= www.assetBundle.Load("Sprite (Dragon)-1", typeof(GameObject)) as GameObject;
			m_MonTypePref[5] 	= www.assetBundle.Load("Sprite (Dragon)-2", typeof(GameObject)) as GameObject;
			m_MonTypePref[6] 	= www.assetBundle.Load("Sprite (Elf)-0", typeof(GameObject)) as GameObject;
			m_MonTypePref[7] 	= www.assetBundle.Load("Sprite (Elf)-1", typeof(GameObject)) as GameObject;
			m_MonTypePref[8] 	= www.assetBundle.Load("Sprite (Elf)-2", typeof(GameObject)) as GameObject;
			m_MonTypePref[9] 	= www.assetBundle.Load("Sprite (Unicorn)-0", typeof(GameObject)) as GameObject;
			m_MonTypePref[10] 	= www.assetBundle.Load("Sprite (Unicorn)-1", typeof(GameObject)) as GameObject;
			m_MonTypePref[11] 	= www.assetBundle.Load("Sprite (Unicorn)-2", typeof(GameObject)) as GameObject;
			m_MonTypePref[12] 	= www.assetBundle.Load("Sprite (Devil)-0", typeof(GameObject)) as GameObject;
			m_MonTypePref[13] 	= www.assetBundle.Load("Sprite (Devil)-1", typeof(GameObject)) as GameObject;
			m_MonTypePref[14] 	= www.assetBundle.Load("Sprite (Devil)-2", typeof(GameObject)) as GameObject;
			m_MonFacePref[0] 	= www.assetBundle.Load("Face (Goblin)-0", typeof(GameObject)) as GameObject;
			m_MonFacePref[1] 	= www.assetBundle.Load("Face (Goblin)-1", typeof(GameObject)) as GameObject;
			m_MonFacePref[2] 	= www.assetBundle.Load("Face (Goblin)-2", typeof(GameObject)) as GameObject;
			m_MonFacePref[3] 	= www.assetBundle.Load("Face (Dragon)-0", typeof(GameObject)) as GameObject;
			m_MonFacePref[4] 	= www.assetBundle.Load("Face (Dragon)-1", typeof(GameObject)) as GameObject;
			m_MonFacePref[5] 	= www.assetBundle.Load("Face (Dragon)-2", typeof(GameObject)) as GameObject;
			m_MonFacePref[6] 	= www.assetBundle.Load("Face (Elf)-0", typeof(GameObject)) as GameObject;
			m_MonFacePref[7] 	= www.assetBundle.Load("Face (Elf)-1", typeof(GameObject)) as GameObject;
			m_MonFacePref[8] 	= www.assetBundle.Load("Face (Elf)-2", typeof(GameObject)) as GameObject;
			m_MonFacePref[9] 	= www.assetBundle.Load("Face (Unicorn)-0", typeof(GameObject)) as GameObject;
			m_MonFacePref[10] 	= www.assetBundle.Load("Face (Unicorn)-1", typeof(GameObject)) as GameObject;
			m_MonFacePref[11] 	= www.assetBundle.Load("Face (Unicorn)-2", typeof(GameObject)) as GameObject;
			m_MonFacePref[12] 	= www.assetBundle.Load("Face (Devil)-0", typeof(GameObject)) as GameObject;
			m_MonFacePref[13] 	= www.assetBundle.Load("Face (Devil)-1", typeof(GameObject)) as GameObject;
			m_MonFacePref[14] 	= www.assetBundle.Load("Face (Devil)-2", typeof(GameObject)) as GameObject;
			m_BGPref[0] 	= www.assetBundle.Load("IngameBg(Theme1)", typeof(GameObject)) as GameObject;
			m_BGPref[1] 	= www.assetBundle.Load("IngameBg(Theme2)", typeof(GameObject)) as GameObject;
			m_BGPref[2] 	= www.assetBundle.Load("IngameBg(Theme3)", typeof(GameObject)) as GameObject;
			m_BGPref[3] 	= www.assetBundle.Load("IngameBg(Theme4)", typeof(GameObject)) as GameObject;
			m_BGPref[4] 	= www.assetBundle.Load("IngameBg(Theme5)", typeof(GameObject)) as GameObject;
			m_AttackBGPref[0] 	= www.assetBundle.Load("Turn Screen-theme1", typeof(GameObject)) as GameObject;
			m_AttackBGPref[1] 	= www.assetBundle.Load("Turn Screen-theme2", typeof(GameObject)) as GameObject;
			m_AttackBGPref[2] 	= www.assetBundle.Load("Turn Screen-theme3", typeof(GameObject)) as GameObject;
			m_AttackBGPref[3] 	= www.assetBundle.Load("Turn Screen-theme4", typeof(GameObject)) as GameObject;
			m_AttackBGPref[4] 	= www.assetBundle.Load("Turn Screen-theme5", typeof(GameObject)) as GameObject;
			
			m_IsDone = true;			
		}
	}
	
	/// <summary>
	/// Same download-and-cache steps as _LoadBundle1 for the ver101 file, but it loads no assets
	/// and only raises m_IsDone once the local file has loaded.
	/// </summary>
	IEnumerator _LoadBundle2()
	{
		string bundlePath = string.Empty; 
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			bundlePath = "http://bundles.example/chest/ver101(iOS).unity3d"; 
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			bundlePath = "http://bundles.example/chest/ver101(android).unity3d"; 
		}
		else
		{
			bundlePath = "http://bundles.example/chest/ver101.unity3d";
		}
		
		string docPath = pathForDocumentsFile("ver101.unity3d");
		
		Debug.Log(docPath);
		
		FileInfo fInfo = new FileInfo(docPath);	//파일 읽어오기
		
		// Exists 메소드는 파일이 존재하면 True, 없으면 False를 리턴합니다
		if(fInfo.Exists == false)
		{
			//쓰기작업
			www = new WWW(bundlePath);
			isDownloading = true;
			yield return www;
			isDownloading = false;
			
			if(www.isDone)
			{
				FileStream fs = new FileStream(docPath, FileMode.CreateNew);
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(www.bytes);
				w.Close();
				fs.Close();
			}	
		}
		

		www = new WWW("file:///"+docPath);
		yield return www;
		
		if(www.isDone)
		{
			m_IsDone = true;			
		}
	}
}
