/*
 * Checks the title screen at first start and profile creation: how a typed name is cleaned and
 * that the profile file does not store it as plain text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	[Fact]
	public void StartOpensTheTitleAndAskForAProfile()
	{
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
		Assert.Equal("Version : " + UpdateChecker.version, Driver.Controls[0].Text);
		Assert.NotNull(Control("Create New Profile"));
		Assert.False(Control("Single Mission").Enabled);
	}

	[Fact]
	public void NewProfileIsSavedEncryptedUnderItsName()
	{
		Driver.Load(Scenes.Title);
		Driver.Frames(2);
		Type("Alicia", "Rin/abcdefghij");
		// The slash is dropped and the name cut to nine characters, so 13 typed characters keep
		// only their first nine.
		Assert.Equal("Rinabcdef", Control("Rinabcdef").Text);
		Click("OK");
		Click("Back");
		Assert.True(Control("Single Mission").Enabled);
		byte[] file = File.ReadAllBytes(Path.Combine(dataPath, "Rinabcdef", "Profile.powProfile"));
		// The profile file does not contain the name as ASCII text.
		Assert.DoesNotContain("Rinabcdef", System.Text.Encoding.ASCII.GetString(file));
		Assert.Equal("Rinabcdef", GameManager.currentProfile);
	}
}
