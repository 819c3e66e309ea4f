/*
 * Each test starts the example host on scene 2 through Play.Run, feeds it a script of waits,
 * looks, clicks, key presses and pointer drags, and checks the printed output. Most checks go
 * through Play.Ordered, which only requires each expected piece to appear after the one before it,
 * so unrelated output in between is allowed. The shared scripts in Play build on each other (Read,
 * then Vent, Base and Rich), so later tests start from a puzzle state reached by replaying the
 * earlier steps. Every run is a fresh process in a fresh temporary folder, so no test depends on
 * another.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The game scene's dialogue, note, vent, screws, volts, pause and developer keys.</summary>
public class GameTests
{
    [Fact]
    public void DialogueTypesWithMusicDimmedAndTheButtonCompletesAdvancesAndCloses()
    {
        // Then the code is typed from the note's hint and every line is read before scene 39 fades in.
        string output = Play.Run("--scene 2", "wait 1.6\nlook\nclick DialogueButton\nlook\nclick DialogueButton\nwait 0.5\nlook\nclick DialogueButton 2\nwait 0.5\nlook\n"
            + "wait 1\nclick Note\nwait 0.5\nkey V\nkey B\nkey V\nkey V\nkey B\nkey V\nclick DialogueButton 8\nwait 1\n");
        // Exactly three matches are expected: the line half typed, then completed by the first
        // click, then the next line begun after the second click. The fourth look must print no
        // dialogue text, which shows the box closed after the two further clicks.
        Assert.Equal(new[] { "...Where a", "...Where am I?", "A se" }, Regex.Matches(output, "text DialogueText: (.*)").Select(m => m.Groups[1].Value));
        Play.Ordered(output, "MusicVolume -12", "TextSound x9", "dialogueButtonSound", "scene 2\ncanvas ScrewdriverCanvas order 20", "mixer MusicVolume 0");
        // An exception printed by the host would not fail the test by itself, so its text is
        // searched for.
        Assert.DoesNotContain("Exception", output);

        // A dialogue file with a blank line after each set and a newline at its end.
        string hostFolder = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(System.AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps the subfolders, so the host still finds Resources/Text under
            // its own folder.
            string copy = Path.Join(hostFolder, Path.GetRelativePath(System.AppContext.BaseDirectory, file));
            // File.Copy does not create folders, so each target folder is made first.
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string dialogue = Path.Join(hostFolder, "Resources", "Text", "Dialogue.txt");
        // Every set ending "\n\\\n" gets an extra blank line after it, and the file gets a
        // trailing newline.
        File.WriteAllText(dialogue, File.ReadAllText(dialogue).Replace("\n\\\n", "\n\\\n\n") + "\n");
        // Passing hostFolder makes Run start Example.dll from the altered copy, and the first line
        // must still complete in full.
        Assert.Contains("text DialogueText: ...Where am I?", Play.Run("--scene 2", "wait 1.6\nclick DialogueButton\nlook\n", hostFolder: hostFolder));
    }

    /// <summary>
    /// Every look comes at the same delay after its box appears, so how much of each line has been
    /// typed by then shows that lines type at different speeds.
    /// </summary>
    [Fact]
    public void LinesTypeAtTheirOwnSpeed()
    {
        // Speed 4, 3 and '!' (15) lines, each looked at the same time after its box faded in.
        Play.Ordered(Play.Run("--scene 2", "wait 1.6\nlook\n" + Play.Read + "click Note\nwait 1.6\nlook\n" + Play.Read + "key V\nkey B\nkey V\nkey V\nkey B\nkey V\nwait 0.6\nlook\n"),
            "text DialogueText: ...Where a\n", "text DialogueText: The note\n", "text DialogueText: Clang\n");
    }

    [Fact]
    public void GameFadesInWithTheOpeningThenTheNoteSlidesDownAndGivesItsHint()
    {
        string output = Play.Run("--scene 2", "look Fade\nlook Note\nwait 2\nlook\nlook Fade\nlook Note\n" + Play.Read + "wait 1\nlook Note\nclick Note\nwait 0.5\nclick DialogueButton\nlook\n"
            + Play.Read + "key V\nkey B\nkey V\nkey V\nkey B\nkey V\n" + Play.Read + "click Note\nwait 0.5\nclick DialogueButton\nlook\n");
        // Fade starts nearly opaque at 0.99 and is 0 after two seconds. The note keeps its height
        // until the opening is read, and after one more second it has moved down from y 450 to
        // 386.
        Play.Ordered(output, "Fade active at (0, 0) rotation 0 sprite none color 0 0 0 alpha 0.99", "Note active at (-250, 450)", "text DialogueText: ...Where",
            "Fade active at (0, 0) rotation 0 sprite none color 0 0 0 alpha 0 ", "Note active at (-250, 450)", "Note active at (-250, 386",
            "text DialogueText: The note reads: V B V V B V.", "text DialogueText: The note again. The vent is open now.");
    }

    [Fact]
    public void VentCodeRestartsOnAWrongPressThenDropsTheCoverAndShowsTheScrewdriver()
    {
        // The first attempt ends V B V V B B, and its last press is wrong. The second batch is V B
        // V V V B V V B V: the fifth press should be B, and the code is only completed if that
        // wrong V counts as the first press of a new attempt, because the last six presses, V B V
        // V B V, start with it.
        string output = Play.Run("--scene 2", "wait 2\n" + Play.Read + "key V\nkey B\nkey V\nkey V\nkey B\nkey B\nlook VentCover\nlook Screwdriver\n"
            + "key V\nkey B\nkey V\nkey V\nkey V\nkey B\nkey V\nkey V\nkey B\nkey V\nlook VentCover\nlook Screwdriver\nwait 1\nlook\nwait 10\nlook VentCover\n");
        // After ten seconds the fallen cover must no longer be found.
        Play.Ordered(output, "VentCover active at (-400, 200) rotation 0 sprite none color 1 1 1 alpha 1 fill 1 resting", "Screwdriver inactive",
            "VentCover active at (-400, 200) rotation 0 sprite none color 1 1 1 alpha 1 fill 1 falling", "Screwdriver active",
            "text DialogueText: Clang!", "VentSound x4", "VentCover is not there");
    }

    [Fact]
    public void ScrewsComeOutWhenTheScrewdriverIsLetGoOnThemAndThePanelFalls()
    {
        // On the first drag the screwdriver is moved off Screw2 to (500, 0) before release, so
        // Screw2 must stay in place. Screw1 at (260, -60) is the first one unscrewed. The other
        // three sit at the corners around the panel's centre at (300, -100).
        string output = Play.Run("--scene 2", Play.Vent + "down Screwdriver\nmove Screwdriver 340 -60\nmove Screwdriver 500 0\nup Screwdriver\nlook Screw2\n"
            + "down Screwdriver\nmove Screwdriver 260 -60\nup Screwdriver\nlook Screw1\nlook LowPressureParticle(Clone)\nlook BaseSlot\nwait 1\nlook\n" + Play.Read + "look BaseSlot\nlook\n"
            + "down Screwdriver\nmove Screwdriver 340 -60\nup Screwdriver\ndown Screwdriver\nmove Screwdriver 260 -140\nup Screwdriver\nlook ScrewPanel\n"
            + "down Screwdriver\nmove Screwdriver 340 -140\nup Screwdriver\nlook ScrewPanel\nwait 10\nlook ScrewPanel\n");
        // Only the first screw's removal shows the base slot, after its dialogue has been read.
        // The panel falls once all four screws are out and is gone ten seconds later.
        Play.Ordered(output, "Screw2 active at (340, -60) rotation 0 sprite none", "Screw1 active at (260, -60) rotation 0 sprite ScrewHole",
            "LowPressureParticle(Clone) active", "BaseSlot inactive", "text DialogueText: One s", "music stopped", "UnscrewSound",
            "BaseSlot active", "music playing", "ScrewPanel active at (300, -100) rotation 0 sprite none color 1 1 1 alpha 1 fill 1 resting",
            "fill 1 falling", "ScrewPanel is not there");
    }

    [Fact]
    public void VoltsRevealEachPartAfterItsGoalSceneAndTheLastGoalIsTheMainEnding()
    {
        // Rich begins with Base, so cutting off Base's length replays only the upgrades, starting
        // from the state already reached.
        string output = Play.Run("--scene 2", Play.Base + "click BaseButton 20\nwait 1\nlook\nlook BaseUpgradeButton\n" + Play.Read + "look BaseUpgradeButton\n"
            + Play.Rich.Substring(Play.Base.Length) + "look GaugeSlot\nlook AlternatingSlot\nlook TankSlot\nlook GridshotSlot\n"
            + "click BaseButton 1000\nwait 1\nlook\n" + Play.Read + Play.Read + Play.Read + "wait 5\nlook\n");
        Play.Ordered(output, "text DialogueText: Tw", "text VoltsDisplay: 20\n", "text NumberParticle(Clone): +1 (x", "ButtonClickSound x20",
            "BaseUpgradeButton inactive", "BaseUpgradeButton active", "GaugeSlot active", "AlternatingSlot active", "TankSlot active", "GridshotSlot active",
            "canvas EndingCanvas", "music stopped", "quit\n");
        // Searching right to left picks the last dialogue line printed.
        Assert.Contains("Two million volts.", Regex.Match(output, "text DialogueText: .*", RegexOptions.RightToLeft).Value);
        // "canvas EndingCanvas" is 19 characters, plus its newline makes 20, so the search starts
        // after that line. No game-scene canvas may be listed once the ending is shown.
        Assert.DoesNotContain("scene 2\ncanvas", output.Substring(output.LastIndexOf("canvas EndingCanvas")).Substring(20));
    }

    [Fact]
    public void EscapePausesTheTypingAndTheGaugeWithThePauseCanvasAndResumes()
    {
        // While paused the typed text and the volts display must not change over a wait, and they
        // must carry on after a second Escape.
        Play.Ordered(Play.Run("--scene 2", "wait 1.6\nkey Escape\nlook\nwait 1\nlook\nkey Escape\nwait 0.5\nlook\n" + Play.Base + "click BaseButton 200\n" + Play.Read + Play.Read
            + "click GaugeButton 20\nkey Escape\nlook VoltsDisplay\nwait 2\nlook VoltsDisplay\nkey Escape\nwait 1\nlook VoltsDisplay\nkey Escape\nwait 3\nkey Escape\nclick GaugeButton\n"),
            "canvas PauseCanvas", "text DialogueText: ...Where a\n", "canvas PauseCanvas", "text DialogueText: ...Where a\n", "text DialogueText: ...Where am",
            "text \"215\"", "text \"215\"", "text \"245\"", "\n54\n");
    }

    [Fact]
    public void DeveloperKeysEndTheDialogueAndSolveThePuzzlesOnlyWithDev()
    {
        // F3 is pressed twice so that the Single check below can show a solved puzzle is not
        // solved again.
        string keys = "wait 0.8\nkey D\nwait 1\nlook\nkey F3\nkey F3\nkey F4\nwait 0.5\nkey F5\nwait 1\nlook GaugePuzzleLight\nlook TankPuzzleLight\nlook GridshotPuzzleLight\n";
        string output = Play.Run("--scene 2 --dev", keys);
        Play.Ordered(output, "scene 2\ncanvas ScrewdriverCanvas order 20", "gridshot solved", "gauge solved", "tank solved",
            "sprite LightGreen", "sprite LightGreen", "sprite LightGreen");
        Assert.Single(Regex.Matches(output, "gridshot solved"));
        // Without --dev the same keys must leave the dialogue open and solve nothing.
        output = Play.Run("--scene 2", keys);
        Assert.Contains("canvas Dialogue order", output);
        Assert.DoesNotContain("solved", output);
    }
}
