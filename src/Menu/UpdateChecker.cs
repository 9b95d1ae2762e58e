/*
 * CheckUpdate is a coroutine: it reads the url setting, fetches the text, and reports the result
 * through updaterState, which goes from Checking to FoundUpdate or None. Each check takes a ticket
 * from checkNumber. IgnoreUpdate and OpenDownloadPage raise it, so a fetch still running when the
 * dialog is dismissed finishes without touching updaterState. A dismissed version is kept in
 * memory in ignoredVersion and skipped by later checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Looks on the title whether a newer version of the game is out. Settings: Resources/UpdateChecker.txt, "key=value" lines:
// "url=" the latest version text (its first line, e.g. "Alpha 0.12"): an address with "://" (file:///..., http://...) as is,
// else a file path relative to the program's folder; "download=" the page that OK in the update dialog opens.
public static class UpdateChecker{
	public static String version = "Alpha 0.12";
	public static UpdaterState updaterState = UpdaterState.None;

	private static int checkNumber;
	private static String foundVersion;
	private static String ignoredVersion;

	public static IEnumerator CheckUpdate(){
		int myCheck = ++checkNumber;
		updaterState = UpdaterState.Checking;

		WWW www = StartFetch(GetSetting("url"));
		if(www != null) yield return www;
		// A missing setting, a bad path or a fetch error all give an empty string, which the digit
		// test below rejects.
		String latest = www != null && String.IsNullOrEmpty(www.error) ? FirstLine(www.text) : String.Empty;
		if(www != null) www.Dispose();
		// A newer check or a dismissal happened while waiting, so this result is dropped.
		if(myCheck != checkNumber) yield break;

		// Example: "Alpha 0.13" splits into parts 0, 0, 13 and "Alpha 0.12" into 0, 0, 12. The
		// first two parts match and 13 beats 12, so the update is found.
		if(latest.IndexOfAny("0123456789".ToCharArray()) >= 0 && latest != ignoredVersion && CompareVersion(latest, version) > 0){
			foundVersion = latest;
			updaterState = UpdaterState.FoundUpdate;
		}else{
			updaterState = UpdaterState.None;
		}
	}

	public static void IgnoreUpdate(){
		// Only a found version is remembered. In any other state this just cancels and resets.
		if(updaterState == UpdaterState.FoundUpdate) ignoredVersion = foundVersion;
		checkNumber++;
		updaterState = UpdaterState.None;
	}

	public static void OpenDownloadPage(){
		String page = GetSetting("download");
		// Opens nothing when no download page is set.
		if(page != String.Empty) Application.OpenURL(page);
		checkNumber++;
		updaterState = UpdaterState.None;
	}

	private static WWW StartFetch(String url){
		if(url == String.Empty) return null;
		try{
			// A relative path resolves against the program folder and becomes a file URI. Any
			// exception gives null, which CheckUpdate treats as no update.
			if(url.IndexOf("://") < 0) url = new Uri(Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url))).AbsoluteUri;
			return new WWW(url);
		}catch(Exception){
			return null;
		}
	}

	private static String GetSetting(String key){
		// Loaded again from Resources on every call.
		TextAsset settings = Resources.Load("UpdateChecker") as TextAsset;
		if(settings == null) return String.Empty;
		foreach(String rawLine in settings.text.Split('\n')){
			String line = rawLine.Trim().TrimStart('\uFEFF');
			int eq = line.IndexOf('=');
			// The first non-comment line whose trimmed key matches wins. Lines without '=' or
			// starting with it are skipped. Trim also removes the carriage return left by CRLF
			// line ends.
			if(!line.StartsWith("#") && eq > 0 && line.Substring(0, eq).Trim() == key) return line.Substring(eq + 1).Trim();
		}
		return String.Empty;
	}

	private static String FirstLine(String text){
		// Returns the first non-blank line, so leading empty lines or a byte-order mark in the
		// fetched text are skipped.
		foreach(String line in text.Split('\n')){
			String trimmed = line.Trim().TrimStart('\uFEFF');
			if(trimmed != String.Empty) return trimmed;
		}
		return String.Empty;
	}

	// "Alpha 0.11 B" < "Alpha 0.12" < "Beta 0.1" < "RC 1" < "1.0": the stage first, then number by number, a letter after them, and more parts newer.
	private static int CompareVersion(String a, String b){
		// Parts are compared pairwise. If all shared parts match, the longer list is newer:
		// "1.0.1" gives 3, 1, 0, 1 against 3, 1, 0.
		List<String> x = VersionParts(a);
		List<String> y = VersionParts(b);
		for(int i = 0; i < x.Count && i < y.Count; i++){
			int c = ComparePart(x[i], y[i]);
			if(c != 0) return c;
		}
		return x.Count.CompareTo(y.Count);
	}

	private static List<String> VersionParts(String v){
		List<String> parts = new List<String>();
		String part = String.Empty;
		// The appended space flushes the last part. A part also breaks where digits switch to
		// letters, so "0.11b" gives 0, 11, b.
		foreach(char ch in v.ToLowerInvariant() + " "){
			if(part != String.Empty && (!Char.IsLetterOrDigit(ch) || Char.IsDigit(ch) != Char.IsDigit(part[0]))){
				parts.Add(part);
				part = String.Empty;
			}
			if(Char.IsLetterOrDigit(ch)) part += ch;
		}
		// The stage becomes a leading numeric part (alpha 0, beta 1, rc 2, and 3 with no prefix),
		// so a plain "1.0" ranks above any prerelease.
		int stage = 3;
		if(parts.Count > 0 && (parts[0] == "alpha" || parts[0] == "beta" || parts[0] == "rc")){
			stage = parts[0] == "alpha" ? 0 : parts[0] == "beta" ? 1 : 2;
			parts.RemoveAt(0);
		}
		parts.Insert(0, stage.ToString());
		return parts;
	}

	private static int ComparePart(String a, String b){
		// Numbers are compared by value without parsing: leading zeros are dropped, then the
		// longer digit string is larger, so "12" beats "9" at any length. A number beats a letter
		// at the same position. Otherwise the ordinal order decides.
		bool numA = Char.IsDigit(a[0]);
		bool numB = Char.IsDigit(b[0]);
		if(numA && numB){
			a = a.TrimStart('0');
			b = b.TrimStart('0');
			if(a.Length != b.Length) return a.Length.CompareTo(b.Length);
		}else if(numA != numB){
			return numA ? 1 : -1;
		}
		return Math.Sign(String.CompareOrdinal(a, b));
	}
}
