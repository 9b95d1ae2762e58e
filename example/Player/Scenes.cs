// The host's scenes: each builds what the game's scene holds, with the inspector values a scene would hold and blank placeholder art.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class Scenes
{
	public const string Title = "title", CharacterEdit = "CharacterEdit", Dungeon = "Dungeon", Story = "Story";

	public static void Register()
	{
		Driver.Register(Title, BuildTitle);
		Driver.Register(CharacterEdit, () => { });
		Driver.Register(Dungeon, () => { });
		Driver.Register(Story, () => { });
	}

	// The single missions offered on the title, as the mission files the inspector would hand it.
	public static FieldData[] Missions = { new FieldData(Dungeon, "Dungeon Patrol", "Search the underground halls and reach the goal.") };

	public static TextAsset MissionFile(FieldData mission)
	{
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, mission);
		return Driver.MakeTextAsset(mission.missionTitle, stream.ToArray());
	}

	public static keydata[] DefaultKeyBinds()
	{
		return ((TextAsset)Resources.Load("DefaultKeyBinds")).text.Split('\n')
			.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split(' ')).Select(f => new keydata {
				name = f[0], pos = Key(f[1]), altpos = Key(f[2]), neg = Key(f[3]), altneg = Key(f[4]),
				axs = (Joys)Enum.Parse(typeof(Joys), f[5]), axsInv = bool.Parse(f[6]),
				axsSens = float.Parse(f[7], System.Globalization.CultureInfo.InvariantCulture),
				axsdead = float.Parse(f[8], System.Globalization.CultureInfo.InvariantCulture) }).ToArray();
	}
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	static void BuildTitle()
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(BloomAndLensFlares), typeof(AntialiasingAsPostEffect));
		camera.tag = "MainCamera";

		GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
		manager.a = (TextAsset)Resources.Load("Keys/a");
		manager.b = (TextAsset)Resources.Load("Keys/b");

		GameObject options = new GameObject("Options");
		options.AddComponent<VellatiaInput>().defaultkeyDatas = DefaultKeyBinds();
		options.AddComponent<FPS>().customSkin = new GUISkin();
		OptionManager optionManager = options.AddComponent<OptionManager>();
		optionManager.customSkin = new GUISkin();
		optionManager.enabled = false;

		GameObject loader = Driver.Prefab("LevelLoader", typeof(LevelLoader));
		loader.GetComponent<LevelLoader>().textures = new[] { new Texture2D(4, 4) };
		loader.GetComponent<LevelLoader>().guiSkin = new GUISkin();

		TitleMenu title = new GameObject("TitleMenu").AddComponent<TitleMenu>();
		title.customSkin = new GUISkin();
		title.StoryLevel = Story;
		title.ChallengeLevel = Dungeon;
		title.CharaEditLevel = CharacterEdit;
		title.titleOfGame = "Alicia";
		title.levelLoadObject = loader;
		title.singleMissions = Missions.Select(MissionFile).ToArray();
	}
}
