/*
 * Plays the console scene from text command scripts and checks what the game prints back. Each
 * test joins commands such as click, hover, leave, look and wait, often after the shared openings
 * kept on Play, and runs them with Play.Run from scene 2. It then hands the output and its
 * expected fragments to Play.Ordered. Some tests add xUnit asserts that count or compare Regex
 * matches in the same output. Repeat builds the loops of earning and buying, and Cells prints the
 * state of all nine gridshot cells.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The console: upgrades, prog switch, the five buttons, the puzzles and the secret ending.</summary>
public class ConsoleTests
{
    /// <summary>
    /// Each cell name has one digit, which the GridshotCell. pattern in the gridshot test depends
    /// on.
    /// </summary>
    const string Cells = "look GridshotCell0\nlook GridshotCell1\nlook GridshotCell2\nlook GridshotCell3\nlook GridshotCell4\nlook GridshotCell5\nlook GridshotCell6\nlook GridshotCell7\nlook GridshotCell8\n";

    static string Repeat(string commands, int times) => string.Concat(Enumerable.Repeat(commands, times));

    [Fact]
    public void UpgradesShowTheirCostBarSpendOrFailEarnTierLightsAndLockWhenMaxed()
    {
        // With the pointer on the upgrade, the cost bar is expected green before the first
        // purchase. On the second click it is expected red, with volts left at 10 and the fail
        // sound, and leaving the button hides the bar. Play.Rich.Substring(Play.Base.Length) plays
        // only the rest of Play.Rich; this holds only while Play.Rich begins with Play.Base's
        // text, which already ran at the top.
        string output = Play.Run("--scene 2", Play.Base + "click BaseButton 20\n" + Play.Read + "hover BaseUpgradeButton\nlook UpgradeCostBar\nclick BaseUpgradeButton\nlook\nlook SparkleParticle(Clone)\n"
            + "click BaseUpgradeButton\nhover BaseUpgradeButton\nlook UpgradeCostBar\nleave BaseUpgradeButton\nlook UpgradeCostBar\nlook\n"
            + Repeat("click BaseButton 30\nclick BaseUpgradeButton\n", 23) + "look BaseTierLight0\nlook BaseTierLight1\nwait 1.5\nclick BaseButton\nlook NumberParticle(Clone)\nlook\n"
            + Play.Rich.Substring(Play.Base.Length) + Repeat("click BaseButton 2\nclick BaseUpgradeButton\n", 540)
            + "click DialogueButton\nlook\nlook BaseUpgradeButton\nlook AlternatingUpgradeButton\nlook GridshotUpgradeButton\n");
        // The newline after VoltsDisplay: 10 stops that fragment from matching a longer number
        // such as 105.
        Play.Ordered(output, "UpgradeCostBar active at (-178.5, 0) rotation 0 sprite none color 0.25 0.75 0.2", "text VoltsDisplay: 10\n", "text NumberParticle(Clone): -10",
            "buttonUpgradeSound", "SparkleParticle(Clone) active", "UpgradeCostBar active at (-199.5, 0) rotation 0 sprite none color 0.79 0.22 0.22",
            "UpgradeCostBar active at (-199.5, 0) rotation 0 hidden", "text VoltsDisplay: 10\n", "buttonUpgradeFailSound",
            "BaseTierLight0 active at (-490, 250) rotation 0 sprite LightGold", "BaseTierLight1 active at (-475, 250) rotation 0 sprite none", "text \"+37\" size 30", "ButtonTierUp",
            "BaseUpgradeButton does not take the pointer", "text DialogueText: That upgrade won't go any further.",
            "BaseUpgradeButton active at (-550, 250) rotation 0 sprite UpgradeMax color 1 1 1 alpha 1 fill 1 no-raycast",
            "AlternatingUpgradeButton active at (-750, 150) rotation 0 sprite UpgradeMax color 1 1 1 alpha 1 fill 1 no-raycast",
            "GridshotUpgradeButton active at (-750, -300) rotation 0 sprite UpgradeMax color 1 1 1 alpha 1 fill 1 no-raycast");
    }

    [Fact]
    public void UpgradeCostsGrowWithThePurchasesAndShowCommas()
    {
        // The five looks run before Play.Base, so they read the starting costs, and 2,000 checks
        // the thousands comma. The Base cost is then expected at 110 after 9 purchases and at 400
        // after 24.
        Play.Ordered(Play.Run("--scene 2", "look BaseCostDisplay\nlook GaugeCostDisplay\nlook AlternatingCostDisplay\nlook TankCostDisplay\nlook GridshotCostDisplay\n"
            + Play.Base + "click BaseButton 20\n" + Play.Read + Repeat("click BaseButton 20\nclick BaseUpgradeButton\n", 9) + "look BaseCostDisplay\n"
            + Repeat("click BaseButton 20\nclick BaseUpgradeButton\n", 15) + "look BaseCostDisplay\n"),
            "text \"10\"", "text \"100\"", "text \"20\"", "text \"2,000\"", "text \"40\"", "BaseCostDisplay active at (-550, 220) rotation 0 text \"110\"",
            "BaseCostDisplay active at (-550, 220) rotation 0 text \"400\"");
    }

    [Fact]
    public void ProgSwitchMultipliesByEightBuysFiveAtOnceAndComesBack()
    {
        // After the switch is turned off, a click adds 6 (51 to 57). With the switch on again, the
        // same click adds 48 (57 to 105), which is eight times 6.
        string output = Play.Run("--scene 2", Play.Base + "click BaseButton\nclick ProgSwitch\nlook ProgSwitch\nwait 1\nlook\n" + Play.Read + "click BaseButton 25\n" + Play.Read + Play.Read
            + "look BaseCostDisplay\nlook BaseUpgradeButton\nclick BaseUpgradeButton\nlook\nclick ProgSwitch\nlook ProgSwitch\nclick BaseButton\nlook\nclick ProgSwitch\nwait 1\nclick BaseButton\nlook\n");
        Play.Ordered(output, "sprite ConsoleSwitchOn", "text DialogueText: P", "text VoltsDisplay: 1\n", "CodeInputSound", "text \"150\"", "sprite UpgradeBoostOn",
            "text VoltsDisplay: 51\n", "text NumberParticle(Clone): -50", "sprite ConsoleSwitchOff", "text VoltsDisplay: 57\n", "text NumberParticle(Clone): +6", "SwitchSound",
            "text VoltsDisplay: 105\n", "text NumberParticle(Clone): +48");
        // If no scene 2 line were printed, LastIndexOf would give -1 and Substring would throw,
        // failing the test.
        Assert.DoesNotContain("canvas Dialogue", output.Substring(output.LastIndexOf("scene 2\n")));
    }

    [Fact]
    public void GaugePumpsPressureThatTurnsIntoVoltsWithItsNeedleCuesLowPressureAndBreaksOnTheSecondOverpump()
    {
        // Twenty pumps swing the needle from 50 to -32.7, and the pressure keeps paying: 245 volts
        // become 293 over 2 seconds. After the crack the volts read 992 both before and after 20
        // more pumps and a 3 second wait.
        string output = Play.Run("--scene 2", Play.Base + "click BaseButton 200\n" + Play.Read + Play.Read + "look GaugeNeedle\nclick GaugeButton 20\nwait 1\nlook GaugeNeedle\n"
            + "look VoltsDisplay\nwait 2\nlook VoltsDisplay\nwait 25\nlook\nlook GaugeNeedle\nclick GaugeButton 20\nwait 4\nclick GaugeButton 20\nwait 1\nlook\n"
            + "wait 4\nclick GaugeButton 20\nwait 1\nlook\n" + Play.Read + "look VoltsDisplay\nclick GaugeButton 20\nwait 3\nlook VoltsDisplay\n");
        // The space after rotation 50 keeps the fragment from matching a value such as 50.5.
        Play.Ordered(output, "GaugeNeedle active at (200, 100) rotation 50 ", "GaugeNeedle active at (200, 100) rotation -32.7", "text \"245\"", "text \"293\"",
            "gaugeLowPressureSound", "GaugeNeedle active at (200, 100) rotation 50 ", "text DialogueText: CRACK!", "text \"992\"", "text \"992\"");
        // A third round of pumps follows the crack, yet CRACK must be printed only once.
        Assert.Single(Regex.Matches(output, "CRACK"));
    }

    [Fact]
    public void AlternatingButtonMovesItsLightPaysOnEachTurnAndTiersRemoveLights()
    {
        // Before the tiers, one click moves the gold light to 1 and three more bring it back to 0,
        // a ring of four lights. After five tiers Light3 is gone: two clicks reach Light2 and one
        // more returns to 0, a ring of three.
        Play.Ordered(Play.Run("--scene 2", Play.Rich + "click AlternatingButton\nlook AlternatingLight0\nlook AlternatingLight1\nlook VoltsDisplay\nclick AlternatingButton 3\nlook VoltsDisplay\n"
            + "look AlternatingLight0\nclick AlternatingUpgradeButton 5\nlook AlternatingLight3\nlook AlternatingTierLight0\nclick AlternatingButton 2\nlook AlternatingLight2\nclick AlternatingButton\nlook AlternatingLight0\n"),
            "AlternatingLight0 active at (-245, 140) rotation 0 sprite LightOff", "AlternatingLight1 active at (-215, 140) rotation 0 sprite LightGold", "text \"221749\"", "text \"221803\"",
            "AlternatingLight0 active at (-245, 140) rotation 0 sprite LightGold", "AlternatingLight3 is not there", "AlternatingTierLight0 active at (-690, 150) rotation 0 sprite LightGold",
            "AlternatingLight2 active at (-185, 140) rotation 0 sprite LightGold", "AlternatingLight0 active at (-245, 140) rotation 0 sprite LightGold");
    }

    [Fact]
    public void TankChargesOverTimeAndPaysItsChargeWhenClicked()
    {
        // Ten seconds fill the tank to 0.1, and the click empties it and pays +80. The newline
        // after each fill keeps 0.1 from matching 0.15.
        Play.Ordered(Play.Run("--scene 2", Play.Rich + "click TankParent\nwait 10\nlook TankFill\nclick TankParent\nlook TankFill\nlook\n"),
            "TankFill active at (200, -100) rotation 0 sprite none color 1 1 1 alpha 1 fill 0.1\n", "TankFill active at (200, -100) rotation 0 sprite none color 1 1 1 alpha 1 fill 0\n",
            "text NumberParticle(Clone): +80");
    }

    [Fact]
    public void GridshotPaysForALitCellMovesTheLightAndTiersAddCells()
    {
        string output = Play.Run("--scene 2", Play.Rich + Cells + "look VoltsDisplay\n" + Repeat("click GridshotCell0\nclick GridshotCell1\nclick GridshotCell2\nclick GridshotCell3\n"
            + "click GridshotCell4\nclick GridshotCell5\nclick GridshotCell6\nclick GridshotCell7\nclick GridshotCell8\n", 2) + "look VoltsDisplay\n" + Cells
            + "click GridshotUpgradeButton 5\nlook VoltsDisplay\n" + Cells);
        // Each piece after the first starts with the rest of a volts line. rounds[1] holds the
        // first volts value and the clicking, and rounds[3] holds the looks after the tiers. Fewer
        // than three volts lines would make the indexing throw.
        string[] rounds = output.Split("VoltsDisplay active at");
        // The pattern does not cross a newline, so it counts lit cell lines: one before the
        // clicking and one after it, then two after five tiers.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { rounds[0], rounds[2], rounds[3] }.Select(r => Regex.Matches(r, "GridshotCell. active .* sprite LightGold").Count));
        // The first quoted number in each piece is the volts value from the line that the split
        // cut, so the clicking must have raised it.
        Assert.True(int.Parse(Regex.Match(rounds[2], "text \"(\\d+)\"").Groups[1].Value) > int.Parse(Regex.Match(rounds[1], "text \"(\\d+)\"").Groups[1].Value));
    }

    [Fact]
    public void PuzzlesTurnTheirLightsGreenInSolvingOrderThenDimTheRoomAndLightTheSecretButton()
    {
        const string show = "wait 0.5\nclick DialogueButton\nlook\n";
        // Each of the gauge and tank sequences is entered again once solved.
        string output = Play.Run("--scene 2", Play.Rich + Play.Gauge + "look GaugePuzzleLight\n" + show + Play.Read + Play.Gauge + Play.Tank + "look TankPuzzleLight\n" + show + Play.Read
            + Play.Tank + Play.Corners + "look GridshotPuzzleLight\nlook SecretButton\n" + show + "look SecretButton\n");
        Play.Ordered(output, "gauge solved", "GaugePuzzleLight active at (200, 350) rotation 0 sprite LightGreen", "text DialogueText: A light on the console turned green.",
            "tank solved", "TankPuzzleLight active at (250, 350) rotation 0 sprite LightGreen", "text DialogueText: A second light turned green.",
            "gridshot solved", "GridshotPuzzleLight active at (300, 350) rotation 0 sprite LightGreen", "canvas EndingCanvas", "text DialogueText: The third light!",
            "music stopped", "SecretButton active at (450, 300) rotation 0 sprite SecretOn");
        // Play.Tank is played twice, yet tank solved must appear only once.
        Assert.Single(Regex.Matches(output, "tank solved"));
    }

    [Fact]
    public void PuzzleSequencesNeedTheirExactEdges()
    {
        // A gauge pump reads the ticks since the one before: 2 for its own frames plus the wait.
        // Each window but the last has one value on a bound (30 and 115 for the gauge, 10 off for the tank).
        string gaps = string.Concat(new[] { 30, 50, 150, 29, 30, 150, 29, 115, 150, 29, 50, 115, 29, 50, 116 }.Select(ticks => "wait " + ((ticks - 2) * 0.02).ToString(CultureInfo.InvariantCulture) + "\nclick GaugeButton\n"));
        // Each wait is shortened by 0.04 s, two 0.02 s steps, so a charge of 30.5 becomes wait
        // 30.46.
        string charges = string.Concat(new[] { 30.5, 59.2, 71.2, 29.2, 60.5, 71.2, 29.2, 59.2, 90.5 }.Select(charge => "wait " + (charge - 0.04).ToString(CultureInfo.InvariantCulture) + "\nclick TankParent\n"));
        // 29.16, 59.16 and 71.16 are 29.2, 59.2 and 71.2 less 0.04; each failing triple keeps two
        // of these three values. Clicking the corners in the order 0, 8, 6, 2 must not solve the
        // gridshot puzzle.
        string output = Play.Run("--scene 2", Play.Rich + "click GaugeButton\n" + gaps + "click TankParent\n" + charges + "look TankPuzzleLight\n"
            + "wait 29.16\nclick TankParent\nwait 59.16\nclick TankParent\nwait 71.16\nclick TankParent\nlook TankPuzzleLight\n"
            + "click GridshotCell0\nclick GridshotCell8\nclick GridshotCell6\nclick GridshotCell2\nlook GridshotPuzzleLight\n");
        // The printed tick counts must match the list exactly, with gauge solved directly after
        // the final 116.
        Play.Ordered(output, "\n30\n50\n150\n29\n30\n150\n29\n115\n150\n29\n50\n115\n29\n50\n116\ngauge solved\n", "TankPuzzleLight active at (250, 350) rotation 0 sprite none",
            "tank solved", "TankPuzzleLight active at (250, 350) rotation 0 sprite LightGreen", "GridshotPuzzleLight active at (300, 350) rotation 0 sprite none");
        Assert.Single(Regex.Matches(output, "gauge solved"));
        Assert.DoesNotContain("gridshot solved", output);
    }

    [Fact]
    public void LitSecretButtonPlaysTheLastSceneThenFadesAndQuits()
    {
        // The first click on SecretButton comes before any puzzle is solved; the second comes
        // after all three are solved.
        string output = Play.Run("--scene 2", Play.Rich + "click SecretButton\nwait 1\nlook\n" + Play.Gauge + Play.Read + Play.Tank + Play.Read + Play.Corners + Play.Read
            + "click SecretButton\nwait 0.5\nclick DialogueButton\nlook\n" + Play.Read + "wait 1\nlook Fade\nlook\nwait 4\nlook\n");
        // The expected fade alpha 0.86 and music volume 0.14 add up to 1.
        Play.Ordered(output, "scene 2\ncanvas ScrewdriverCanvas order 20", "text DialogueText: The hidden switch clicks, and the walls fold away.",
            "Fade active at (0, 0) rotation 0 sprite none color 0 0 0 alpha 0.86", "music stopped volume 0.14", "quit\n");
        Assert.EndsWith("quit\n", output);
    }
}
