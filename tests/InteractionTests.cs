using System.Linq;
using UnityEngine;
using Xunit;

public class InteractionTests
{
	public InteractionTests()
	{
		Level.Load();
	}

	static bool Shows(string text)
	{
		return Host.Drawn.Any(d => d.text == text);
	}

	[Fact]
	public void J8_ExamineShowsTheTextAsASubtitleForItsTime()
	{
		Play.Turn(0);
		Play.Click(1);
		Assert.True(Shows("An old bronze statue."));
		Host.Step(150);
		Assert.False(Shows("An old bronze statue."));
		GameObject.Find("Statue").GetComponent<Interactable>().examineText = "Examine text here...";
		Play.Click(1);
		Assert.False(Shows("Examine text here..."));
	}
}
