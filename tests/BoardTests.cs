using System.Linq;
using UnityEngine;
using Xunit;

// The RPS board: the example's Test scene, played by swipes. Scissor beats paper, rock beats scissor,
// paper beats rock; a swipe drops a sign that meets one on its way which beats it.
public class BoardTests
{
	/// <summary>
	/// Each swipe runs from a start point to an end point; y grows upwards, so Up goes from y 200
	/// to y 600.
	/// </summary>
	const string Left = "swipe 500 600 100 600", Right = "swipe 100 600 500 600", Up = "swipe 300 200 300 600", Down = "swipe 300 600 300 200";

	static string Swipe(string swipe) { return swipe + " Test.OnPressed Test.OnReleased"; }

	// The 16 units (clones of the template, after it under Board), row by row from the top.
	static UISprite[] Units()
	{
		// The children of Board come in order and the template is first, so Skip(1) leaves the 16
		// units with index 0 at the top left.
		return Object.FindObjectOfType<Test>().transform.Find("Board").Cast<Transform>().Skip(1).Select(t => t.GetComponent<UISprite>()).ToArray();
	}

	// The board as rows of p, s, r ('.' empty; a unit's name is its sign), or set from such rows.
	static string Read()
	{
		// A unit's name indexes "psr" (0 paper, 1 scissor, 2 rock), a disabled unit reads '.', and
		// a space comes before cells 4, 8 and 12, as in "r.s. .... .... ....".
		return string.Concat(Units().Select((u, i) => (i > 0 && i % 4 == 0 ? " " : "") + (u.enabled ? "psr"[int.Parse(u.name)] : '.')));
	}

	static void Set(string board)
	{
		// The rows must give exactly 16 cells once the spaces are gone, or the loop runs past the
		// end of the string.
		string cells = board.Replace(" ", "");
		UISprite[] units = Units();
		for (int i = 0; i < 16; i++)
		{
			units[i].enabled = cells[i] != '.';
			// An empty cell has IndexOf -1, which Max lifts to 0, so every unit keeps a name that
			// Read can parse.
			units[i].name = System.Math.Max(0, "psr".IndexOf(cells[i])).ToString();
		}
	}

	/// <summary>
	/// Counts the enabled units: every character but '.' and the row spaces.
	/// </summary>
	static int Signs() { return Read().Count(c => c != '.' && c != ' '); }

	[Fact]
	public void ASwipeMergesASignIntoTheOneThatBeatsItAndANewSignComesUntilOneIsLeft()
	{
		using (GameSession game = new GameSession("Test", 3))
		{
			Assert.Equal(16, Signs());
			Assert.Contains("m_label: Clear the board with only one element left to win!", game.Run("show"));
			// Swiping left, s runs into r, which beats it, so s drops and r slides to the first
			// cell.
			Set(".rs. .... .... ....");
			game.Run(Swipe(Left));
			Assert.Equal("r... .... .... ....", Read());
			// The swipe moved a sign, so after the wait one new sign comes: 1 + 1 = 2.
			game.Run("wait 0.5");
			Assert.Equal(2, Signs());
			// No wait follows this swipe, so no new sign comes: s drops into r and r is the only
			// sign left.
			Set("r.s. .... .... ....");
			Assert.Contains("m_label: YOU WIN!", game.Run(Swipe(Left), "show"));
			// After the win the board stays as it is: the swipe does not slide r and the wait
			// brings no new sign.
			game.Run(Swipe(Right), "wait 0.5");
			Assert.Equal("r... .... .... ....", Read());
			// Resetting fills all 16 cells again and brings back the opening label.
			game.Run("press Test.ResetGame");
			Assert.Equal(16, Signs());
			Assert.Contains("m_label: Clear the board", game.Run("show"));
			// The host reports no error from anything run in the session.
			Assert.Empty(Host.Errors);
		}
	}

	/// <summary>
	/// Only the sign that moves is dropped. In the Left row, p runs into s and drops, while r stops
	/// beside s even though rock beats scissor.
	/// </summary>
	[Theory]
	[InlineData(Left, "s.pr rsps .... ....", "sr.. rps. .... ....")]
	[InlineData(Right, "rp.s srpr .... ....", "..rs .spr .... ....")]
	[InlineData(Up, "s.r. .... pp.. rs..", "spr. rs.. .... ....")]
	[InlineData(Down, "rp.. p... .s.. ss..", ".... .... rs.. ss..")]
	public void EachDirectionMergesAlongItsLinesAndCloseTheGaps(string swipe, string before, string after)
	{
		using (GameSession game = new GameSession("Test", 3))
		{
			Set(before);
			game.Run(Swipe(swipe));
			Assert.Equal(after, Read());
			game.Run("wait 0.5");
			// After the wait exactly one new sign has come, so the count is the count in after
			// plus one.
			Assert.Equal(after.Count(c => c != '.' && c != ' ') + 1, Signs());
		}
	}

	[Fact]
	public void OnlyAMoveBringsANewSignAndOnlyOneSignLeftWins()
	{
		using (GameSession game = new GameSession("Test", 3))
		{
			// Swiping left only drops s into r and no sign changes cell, so the wait brings no new
			// sign and two signs stay.
			Set("rs.. .... .... p...");
			Assert.DoesNotContain("YOU WIN!", game.Run(Swipe(Left), "wait 0.5", "show"));
			Assert.Equal("r... .... .... p...", Read());
			// Swiping down, r runs down the first column into p, which beats it, so r drops and p
			// alone is left.
			Assert.Contains("m_label: YOU WIN!", game.Run(Swipe(Down), "show"));
			Assert.Equal(".... .... .... p...", Read());
		}
	}

	[Fact]
	public void TwoUnitsAwayIsTwoCellsInALine()
	{
		// Two cells apart in the same row or the same column counts, in either order; (1,1) and
		// (3,4) differ in both, so they do not.
		Assert.True(new GridPos(1, 1).IsTwoUnit(new GridPos(3, 1)));
		Assert.True(new GridPos(1, 3).IsTwoUnit(new GridPos(1, 1)));
		Assert.False(new GridPos(1, 1).IsTwoUnit(new GridPos(3, 4)));
	}
}
