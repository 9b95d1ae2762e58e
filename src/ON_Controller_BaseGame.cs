using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

/// <summary>
/// Game manager.
/// </summary>
[Serializable]
public class GameManager : MonoBehaviour
{
	/// <summary>
	///	A value representing the current seed for map generation
	/// </summary>
	[NonSerialized]static public int MapSeed;
	/// <summary>
	/// The total time played
	/// </summary>
	[NonSerialized]static public float PlayTime;
	/// <summary>
	/// Temporary storage for play time
	/// </summary>
	[NonSerialized]static public float PlayTimeTemp;
	/// <summary>
	/// The field objects.
	/// </summary>
	[NonSerialized]static public string FieldObjects;
	/// <summary>
	/// The state of the game.
	/// </summary>
	[NonSerialized]static public GameState gameMode = GameState.Null;
	/// <summary>
	/// The state of the player.
	/// </summary>
	[NonSerialized]static public PlayerStates PlayerState = PlayerStates.NoData;

	/// <summary>
	/// The profile that is in use
	/// </summary>
	[NonSerialized]static public string currentProfile;
	/// <summary>
	/// The avalibale profiles
	/// </summary>
	[NonSerialized]static public string[] availableProfiles;

	/// <summary>
	/// The initialization vector
	/// </summary>
	[NonSerialized]static public byte[] iv;
	/// <summary>
	/// just the key
	/// </summary>
	[NonSerialized]static public byte[] key;
	/// <summary>
	/// Encryption core
	/// </summary>
	[NonSerialized]static public byte[] core;

	public TextAsset a;
	public TextAsset b;

	[NonSerialized] static public bool debugMode;

	[NonSerialized] static public bool effectForceOff;

	/// <summary>
	/// Data for the currently selected mission
	/// </summary>
	[NonSerialized]static public FieldSaveData currentSingleMission;
	/// <summary>
	/// The available single player save datas for the selected mission
	/// </summary>
	[NonSerialized]static public FieldSaveData[] saveDatas;
	/// <summary>
	/// Tracks which data is currently being shown for updating cache
	/// </summary>
	[NonSerialized]static public string currentsaveDatasTarget;
	[NonSerialized]static public string newSaveDataName;
	[NonSerialized]static public ProfileData profileData;

	/// <summary>
	/// Determines if should use single profile mode.
	/// On WebGL there is no write access to the file system so the injected in
	/// PlayerPrefs strings are used to store the save data.
	/// </summary>
	/// <returns><c>true</c> if should use single profile mode; otherwise, <c>false</c>.</returns>
	public static bool ShouldUseSingleProfileMode() {
		return Application.webSecurityEnabled;
	}

	/// <summary>
	/// Determines whether a profile has been loaded.
	/// </summary>
	/// <returns><c>true</c> if this instance has a profile; otherwise, <c>false</c>.</returns>
	public static bool HasProfile() {
		return currentProfile != string.Empty;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{	
		// debugMode comes from Debug.isDebugBuild, so this toggle only works in debug builds.
		if (debugMode == true && Input.GetKeyDown("6"))
		{
			effectForceOff = !effectForceOff;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		iv = a.bytes;
		key = b.bytes;

		// core refers to the same array as iv, so the mission files' IV matches the profile file's
		// IV.
		core = iv;
		debugMode = Debug.isDebugBuild;

		// -1 is Unity's never-sleep value, so the screen stays on during play.
		Screen.sleepTimeout = -1;

		availableProfiles = new string[0];

		if(ShouldUseSingleProfileMode()) {
			availableProfiles = new string[]{"Alicia"};
			currentProfile = "Alicia";
			profileData = GameManager.LoadCurrentProfile();

			if(profileData == null) {
				profileData = new ProfileData(UpdateChecker.version);
			}
		}
		else {
			foreach(string dir in Directory.GetDirectories(Application.persistentDataPath))
			{
				if(File.Exists(dir + "/Profile.powProfile"))
				{
					// The folder name becomes the profile name.
					availableProfiles = availableProfiles.Concat(new string[]{new DirectoryInfo(dir).Name}).ToArray();
				}
			}

			currentProfile = GameManager.LoadProfile(PlayerPrefs.GetString("Profile"));

			// If no profile data was loaded, the stored name is dropped from the list and no
			// profile is active.
			if(profileData == null)
			{
				RemoveProfile(GameManager.currentProfile);
				currentProfile = string.Empty;
			}
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy()
	{
		// Stores the active name so the next Awake can load it again, then writes the profile
		// data.
		PlayerPrefs.SetString("Profile", currentProfile);
		SaveCurrentProfile();
	}

	/// <summary>
	/// Loads a profile.
	/// </summary>
	/// <returns>The profile.</returns>
	/// <param name="profileName">The profile name.</param>
	static public string LoadProfile(string profileName)
	{
		if(ShouldUseSingleProfileMode()) {
			PlayerPrefs.SetString("Profile", "Alicia");
			profileData = GameManager.LoadCurrentProfile();
			// In single profile mode the return value is always null and the name argument is
			// ignored.
			return null;
		}

		GameManager.SaveCurrentProfile();

		if(profileName == string.Empty)
		{
			return string.Empty;
		}

		if(currentProfile == string.Empty)
		{
			return string.Empty;
		}

		if(!Directory.Exists(Application.persistentDataPath + "/" + profileName))
		{
			return string.Empty;
		}

		if(!File.Exists(Application.persistentDataPath + "/" + profileName + "/Profile.powProfile"))
		{
			return string.Empty;
		}

		currentProfile = profileName;

		profileData = GameManager.LoadCurrentProfile();

		return profileName;
	}

	/// <summary>
	/// Creates the new profile.
	/// </summary>
	/// <returns>The new profile.</returns>
	/// <param name="profileName">The new profile name.</param>
	static public bool CreateNewProfile(string profileName)
	{
		if(Debug.isDebugBuild) Debug.Log("Creating profile "+profileName);
		if(profileName == string.Empty) return false;

		foreach(string p in availableProfiles)
		{
			// The duplicate check ignores case, so "Bob" is rejected if "bob" already exists,
			// while RemoveProfile matches names exactly.
			if(p.ToLower() == profileName.ToLower())
			{
				return false;
			}
		}

		// The old profile is saved before profileData is replaced, or its unsaved changes would be
		// lost.
		GameManager.SaveCurrentProfile();

		profileData = new ProfileData(UpdateChecker.version);
		profileData.designerId = SystemInfo.deviceUniqueIdentifier;

		Directory.CreateDirectory(Application.persistentDataPath + "/" + profileName);
		if(!Directory.Exists(Application.persistentDataPath + "/" + profileName))
		{
			return false;
		}

		currentProfile = profileName;
		availableProfiles = availableProfiles.Concat(new string[]{profileName}).ToArray();

		// Writes Profile.powProfile right away, because Awake only lists folders that contain that
		// file.
		GameManager.SaveCurrentProfile();

		return true;
	}

	/// <summary>
	/// Saves the current profile.
	/// </summary>
	static public void SaveCurrentProfile()
	{
		if(Debug.isDebugBuild) Debug.Log("Saving profile "+GameManager.currentProfile);
		if(profileData == null) return;
		if(currentProfile == string.Empty) return;

		profileData.version = UpdateChecker.version;
		// The version is stamped before SetHash runs, so any hash it computes includes the new
		// version.
		profileData.SetHash();

		if(Debug.isDebugBuild) Debug.Log("data \n" + profileData.ToString());

		BinaryFormatter binaryFormatter = new BinaryFormatter();

		if(ShouldUseSingleProfileMode()) {
			MemoryStream profileStream = new MemoryStream();
			binaryFormatter.Serialize(profileStream, profileData);

			PlayerPrefs.SetString(
				"ProfileData",
				System.Convert.ToBase64String(profileStream.ToArray())
			);
		}
		else {
			// If the profile folder has gone, nothing is written and the profile is marked as not
			// loaded.
			if(!Directory.Exists(Application.persistentDataPath + '/' + currentProfile)) {
				currentProfile = string.Empty;
				return;
			}

			RijndaelManaged RMCrypto = new RijndaelManaged();

			FileStream file = new FileStream(Application.persistentDataPath + '/' + currentProfile + '/' + "Profile.powProfile", FileMode.Create, FileAccess.Write, FileShare.None);

			CryptoStream cs = new CryptoStream(file, RMCrypto.CreateEncryptor(key,iv), CryptoStreamMode.Write);

			binaryFormatter.Serialize(cs, profileData);

			// The CryptoStream must close before the file: closing it writes the final padded
			// block, and without that the file cannot be decrypted.
			cs.Close();
			file.Close();
		}
	}
	
	/// <summary>
	/// Loads the current profile.
	/// </summary>
	/// <returns>The current profile.</returns>
	static public ProfileData LoadCurrentProfile()
	{
		// Clears any cached save list from the previous profile before loading another.
		GameManager.saveDatas = new FieldSaveData[0];
		ProfileData ret = null;

		if(Debug.isDebugBuild) Debug.Log("Loading profile "+GameManager.currentProfile);

		BinaryFormatter binaryFormatter = new BinaryFormatter();

		if(ShouldUseSingleProfileMode()) {
			if(PlayerPrefs.HasKey("ProfileData")) {
				using(MemoryStream profileStream = new MemoryStream(System.Convert.FromBase64String(PlayerPrefs.GetString("ProfileData")))) {
					ret = binaryFormatter.Deserialize(profileStream) as ProfileData;
				}
			}
		}
		else {
			if(!Directory.Exists(Application.persistentDataPath + '/' + currentProfile)) {
				RemoveProfile(currentProfile);
				currentProfile = string.Empty;
			}

			if(currentProfile == string.Empty) {
				return null;
			}

			using(RijndaelManaged RMCrypto = new RijndaelManaged())
			using(FileStream file = new FileStream(Application.persistentDataPath + '/' + currentProfile + '/' + "Profile.powProfile", FileMode.Open, FileAccess.Read))
			using(CryptoStream cs = new CryptoStream(file, RMCrypto.CreateDecryptor(key,iv), CryptoStreamMode.Read)) {
				ret = binaryFormatter.Deserialize(cs) as ProfileData;
			}
		}

		// Missing data or a failed hash check gives a fresh ProfileData instead of null, so the
		// only null result is the empty-profile case in file mode.
		if(ret == null)
		{
			Debug.LogError("Failed to load profile ");
			return new ProfileData(UpdateChecker.version);
		}
		else
		{
			if(!ret.CheckHash())
			{
				Debug.LogError("Failed to check hash");
				return new ProfileData(UpdateChecker.version);
			}
			return ret;
		}
	}

	/// <summary>
	/// Updates the save data list.
	/// </summary>
	/// <param name="missionTitle">The target.</param>
	static public void UpdateSaveDataList(string missionTitle)
	{	
		GameManager.saveDatas = new FieldSaveData[0];
		
		try
		{
			foreach(string file in System.IO.Directory.GetFiles(Application.persistentDataPath + "/" + currentProfile + "/",missionTitle + "_*.powSav"))
			{
				FieldSaveData data = GameManager.LoadMissionData(Path.GetFileName(file));
				if(data != null)
				{
					data.filePath = file;
					data.fileName = Path.GetFileName(file);
					GameManager.saveDatas = GameManager.saveDatas.Concat(new FieldSaveData[]{data}).ToArray();
				}
			}
		}
		finally
		{
			// This runs even if the directory listing throws, so newSaveDataName always gets set.
			// If "Title_0.powSav" and "Title_1.powSav" exist, it becomes "Title_2.powSav".
			int i = 0;
			
			GameManager.newSaveDataName = missionTitle + "_" + i + ".powSav";
			while(File.Exists(Application.persistentDataPath + "/" + currentProfile + "/" + newSaveDataName))
			{
				i++;
				GameManager.newSaveDataName = missionTitle + "_" + i + ".powSav";
			}
			
			GameManager.currentsaveDatasTarget = missionTitle;
		}
	}

	/// <summary>
	/// Saves the mission data.
	/// </summary>
	/// <param name="dat">The save data.</param>
	/// <param name="fileName">The File name.</param>
	static public void SaveMissionData(FieldSaveData dat, string fileName)
	{
		if(ShouldUseSingleProfileMode()) return;

		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = null;
		CryptoStream cs = null;
		
		try
		{
			RijndaelManaged RMCrypto = new RijndaelManaged();
			file = new FileStream(Application.persistentDataPath + "/" + currentProfile + "/" + fileName, FileMode.Create, FileAccess.Write, FileShare.None);
			// Mission files use the profile's GetIV() bytes as the cipher key and core as the IV,
			// so they only decrypt under the same profile data that wrote them.
			cs = new CryptoStream(file, RMCrypto.CreateEncryptor(profileData.GetIV(),core), CryptoStreamMode.Write);

			binaryFormatter.Serialize(cs, dat);
		}
		finally
		{
			if(cs != null) cs.Close();
			if(file != null) file.Close();
		}
	}

	/// <summary>
	/// Loads the mission data.
	/// </summary>
	/// <returns>The mission data.</returns>
	/// <param name="fileName">The File name.</param>
	static public FieldSaveData LoadMissionData(string fileName)
	{
		if(ShouldUseSingleProfileMode()) return null;

		if(!File.Exists(Application.persistentDataPath + "/" + currentProfile + "/" + fileName))
		{
			return null;
		}
		
		FieldSaveData ret = null;
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = null;
		CryptoStream cs = null;
		
		try
		{
			RijndaelManaged RMCrypto = new RijndaelManaged();
			file = new FileStream(Application.persistentDataPath + "/" + currentProfile + "/" + fileName, FileMode.Open, FileAccess.Read);
			cs = new CryptoStream(file, RMCrypto.CreateDecryptor(profileData.GetIV(),core), CryptoStreamMode.Read);

			ret = binaryFormatter.Deserialize(cs) as FieldSaveData;
			
			return ret;
		}
		catch (System.Runtime.Serialization.SerializationException)
		{
			return null;
		}
		finally
		{
			if(cs != null) cs.Close();
			if(file != null) file.Close();
		}
	}

	/// <summary>
	/// Determines whether there are any save files for a given field.
	/// </summary>
	/// <returns><c>true</c> if this instance has save data the specified stage; otherwise, <c>false</c>.</returns>
	/// <param name="stage">Stage.</param>
	static public bool HasSaveData(string stage)
	{
		// The pattern matches any extension, not only .powSav.
		return System.IO.Directory.GetFiles(Application.persistentDataPath + "/" + currentProfile,stage+"_*").Length > 0;
	}

	/// <summary>
	/// Removes one of the available profile strings without altering the actual save data.
	/// This will hide the save from prompts in the UI.
	/// </summary>
	/// <param name="profileName">Profile name to be removed.</param>
	static public void RemoveProfile(string profileName)
	{
		string[] newProf = new string[0];
		
		foreach(string prof in availableProfiles)
		{
			if(prof != profileName)
			{
				newProf = newProf.Concat(new string[]{prof}).ToArray();
			}
		}
		
		availableProfiles = newProf;
	}

	/// <summary>
	/// Gets the difficulty level.
	/// </summary>
	/// <returns>The difficulty level.</returns>
	static public int GetDifficultyLevel()
	{
		if(currentSingleMission != null)
		{	
			// Maps difficulty onto three levels, 0 to 2: Real counts as Normal and Hell counts as
			// Hard. An unlisted value gives 0.
			switch(GameManager.currentSingleMission.difficulty)
			{
			case Difficultys.Easy:
				return 0;
			case Difficultys.Normal:
			case Difficultys.Real:
				return 1;
			case Difficultys.Hard:
			case Difficultys.Hell:
				return 2;
			default:
				return 0;
			}
		}
		// With no mission selected, the middle level is used.
		return 1;
	}

	/// <summary>
/// Determines whether the game is in a world record attempting mode
/// </summary>
/// <returns><c>true</c> if this instance is world record mode; otherwise, <c>false</c>.</returns>
	static public bool IsDifficultyReal()
	{
		// Real and Hell count as record attempts, and no selected mission counts as false.
		return GameManager.currentSingleMission != null
			? GameManager.currentSingleMission.difficulty == Difficultys.Real ||
			  GameManager.currentSingleMission.difficulty == Difficultys.Hell
			: false;
	}
}
