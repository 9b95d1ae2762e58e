/*
 * The static constructor reads all three dictionaries once; a user dictionary that fails to load
 * is logged and left empty. Each lookup walks SearchOrder: Japanese alone, English alone, or user
 * then English, so the User language falls back key by key. Missing texts fall back to the key,
 * item key or list key instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Localisation: the texts of the game by key, in the selected language.
// Built-in dictionaries: Resources/Trang/Japanese.txt and Resources/Trang/English.txt. An optional user dictionary,
// Application.persistentDataPath + "/UserDictionary.txt", is the language User (keys it lacks come from English).
// Format: "key=value" lines; blank lines and "#" lines skipped; "\n" in a value is a line break. List items are "List.Item=",
// enumerated lists "List.0=", "List.1=", ... A missing key returns the key itself.
public static class Trang{
	private const String userDictionaryName = "UserDictionary.txt";

	/// <summary>
	/// Chosen once from the system language: Japanese systems get Japanese, and all others get
	/// English.
	/// </summary>
	public static Language selectedLanguage = Application.systemLanguage == SystemLanguage.Japanese ? Language.Japanese : Language.English;
	public static bool isLoadedUserDic { get; private set; }

	private static Dictionary<String, String> japaneseDic;
	private static Dictionary<String, String> englishDic;
	private static Dictionary<String, String> userDic;

	static Trang(){
		japaneseDic = ReadDictionary(LoadResourceText("Trang/Japanese"));
		englishDic = ReadDictionary(LoadResourceText("Trang/English"));
		userDic = new Dictionary<String, String>();
		try{
			String userPath = Application.persistentDataPath + "/" + userDictionaryName;
			if(File.Exists(userPath)){
				userDic = ReadDictionary(File.ReadAllText(userPath));
				isLoadedUserDic = true;
			}
		}catch(Exception e){
			Debug.LogWarning("Trang: the user dictionary could not be read: " + e.Message);
		}
	}

	public static String Localize(String key){
		String text;
		if(key == null) return String.Empty;
		return TryLocalize(key, out text) ? text : key;
	}

	public static String LocalizeList(String listKey, String itemKey){
		String text;
		// Unlike Localize, a miss returns only itemKey, without the list prefix.
		return TryLocalize(listKey + "." + itemKey, out text) ? text : itemKey;
	}

	public static String[] LocalizeEnumList(String listKey){
		List<String> items = new List<String>();
		foreach(Dictionary<String, String> dic in SearchOrder()){
			// Reads List.0, List.1 and so on until the first gap; with 0, 1 and 3 defined, only
			// two items are returned.
			String text;
			while(dic.TryGetValue(listKey + "." + items.Count, out text)) items.Add(text);
			// The first dictionary with any items wins whole, so a user list is never merged with
			// English entries.
			if(items.Count > 0) return items.ToArray();
		}
		return new String[]{listKey};
	}

	public static String LocalizeFormat(String key, String[] args){
		String format = Localize(key);
		try{
			// A malformed format string returns the localized text unformatted.
			return String.Format(format, (object[])(args ?? new String[0]));
		}catch(FormatException){
			return format;
		}
	}

	public static String JoinData(String[] items){
		// Japanese uses the ideographic comma; null items give an empty string.
		return String.Join(selectedLanguage == Language.Japanese ? "、" : ", ", items ?? new String[0]);
	}

	private static bool TryLocalize(String key, out String text){
		foreach(Dictionary<String, String> dic in SearchOrder()){
			if(dic.TryGetValue(key, out text)) return true;
		}
		text = null;
		return false;
	}

	private static Dictionary<String, String>[] SearchOrder(){
		if(selectedLanguage == Language.Japanese) return new Dictionary<String, String>[]{japaneseDic};
		if(selectedLanguage == Language.User) return new Dictionary<String, String>[]{userDic, englishDic};
		return new Dictionary<String, String>[]{englishDic};
	}

	private static String LoadResourceText(String path){
		TextAsset asset = Resources.Load(path) as TextAsset;
		if(asset == null){
			Debug.LogWarning("Trang: language file Resources/" + path + " is missing");
			return String.Empty;
		}
		return asset.text;
	}

	private static Dictionary<String, String> ReadDictionary(String text){
		Dictionary<String, String> dic = new Dictionary<String, String>();
		foreach(String rawLine in text.Split('\n')){
			// Trim also removes the carriage return of Windows line endings, and a leading
			// byte-order mark is stripped.
			String line = rawLine.Trim().TrimStart('\uFEFF');
			int eq = line.IndexOf('=');
			// Comment lines and lines with no key before '=' are skipped.
			if(line.StartsWith("#") || eq <= 0) continue;
			// Only the first '=' splits the line, so values may contain '='; a later duplicate key
			// overwrites an earlier one.
			dic[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dic;
	}
}
