/*
 * Drives the splash scene and the title menu through Play.Run, checking fades, scene loads, the
 * settings and credits panels and the quit question from the printed output. One test reuses a
 * working folder across two runs, so that the saved volumes are read back after a restart.
 */
using System.IO;
using Xunit;

/// <summary>The splash and the title menu (scenes 0 and 1).</summary>
public class TitleTests
{
    [Fact]
    public void SplashFadesInAndOutThenLoadsTheTitleOrIsSkipped()
    {
        Play.Ordered(Play.Run("", "wait 0.22\nlook Splash\nwait 2.7\nlook Splash\nwait 0.2\n"),
            "scene 0", "Splash active at (0, 0) rotation 0 sprite none color 1 1 1 alpha 0.48", "alpha 0.22", "scene 1");
        // With no waits, Space alone must reach scene 1.
        Assert.Contains("scene 1", Play.Run("", "key Space\n"));
    }

    [Fact]
    public void StartFadesTheScreenAndTheTitleThenLoadsTheGame()
    {
        // While the fade plays, the Settings button must not take the pointer, and the title must
        // be part way faded.
        Play.Ordered(Play.Run("--scene 1", "wait 0.1\nclick Start\nwait 1\nlook Fade\nclick Settings\nwait 1.5\nlook Title\nwait 3\n"),
            "Fade active at (0, 0) rotation 0 sprite none color 0 0 0 alpha 0.99", "Settings does not take the pointer",
            "Title active at (0, 200) rotation 0 sprite none color 1 1 1 alpha 0.34", "scene 2");
    }

    [Fact]
    public void SettingsOpenCloseAndKeepTheVolumesAcrossARestart()
    {
        // Both runs share this folder, so the second can read the settings the first one saved.
        string folder = Directory.CreateTempSubdirectory().FullName;
        string output = Play.Run("--scene 1", "click Settings\nlook\nclick MusicVolumeUp\nclick SFXVolumeDown\nlook\nclick Settings\nclick MusicVolumeUp\nlook\n", folder);
        // The mixer follows the display: level 5 gives 0 dB, 6 gives 4 and 4 gives -4. After
        // Settings closes, its buttons must not take the pointer.
        Play.Ordered(output, "canvas SettingsCanvas", "text MusicVolumeDisplay: 5\ntext SFXVolumeDisplay: 5\nmixer MusicSetting 0, SFXSetting 0",
            "text MusicVolumeDisplay: 6\ntext SFXVolumeDisplay: 4\nmixer MusicSetting 4, SFXSetting -4", "MusicVolumeUp does not take the pointer", "scene 1\nmixer");
        Play.Ordered(Play.Run("--scene 1", "click Settings\nlook\n", folder),
            "text MusicVolumeDisplay: 6\ntext SFXVolumeDisplay: 4\nmixer MusicSetting 4, SFXSetting -4");
    }

    [Fact]
    public void VolumesClampBetweenZeroAndTenAndStepFourDecibelsFromMinusSixteen()
    {
        // From level 5, six presses stop at 10 (-16 + 9 × 4 = 20 dB). Eleven presses down stop at
        // 0, which gives -80 rather than -20, and one press up gives level 1 at -16.
        Play.Ordered(Play.Run("--scene 1", "click Settings\nclick MusicVolumeUp 6\nlook\nclick MusicVolumeDown 11\nlook\nclick MusicVolumeUp\nlook\n"),
            "MusicVolumeDisplay: 10", "MusicSetting 20,", "MusicVolumeDisplay: 0", "MusicSetting -80,", "MusicVolumeDisplay: 1", "MusicSetting -16,");
    }

    [Fact]
    public void CreditsPageThroughSixPagesAndCloseBackToTheFirst()
    {
        // Five presses of Next go from page 0 to page 5, where Next is hidden, and Back returns to
        // page 4. Closing and reopening starts again at page 0.
        Play.Ordered(Play.Run("--scene 1", "click Credits\nlook CreditsBackground\nlook CreditsBack\nclick CreditsNext 5\nlook CreditsBackground\nlook CreditsNext\n"
            + "click CreditsBack\nlook CreditsBackground\nlook CreditsNext\nclick Credits\nlook\nclick Credits\nlook CreditsBackground\n"),
            "sprite Credits0", "CreditsBack inactive", "sprite Credits5", "CreditsNext inactive", "sprite Credits4", "CreditsNext active",
            "scene 1\nmixer", "sprite Credits0");
    }

    [Fact]
    public void QuitAsksNoClosesTheQuestionYesQuits()
    {
        string output = Play.Run("--scene 1", "click Quit\nlook QuitConfirmation\nclick QuitNo\nlook QuitConfirmation\nclick Quit\nclick QuitYes\nlook\n");
        // No must only hide the question, and Yes must quit.
        Play.Ordered(output, "QuitConfirmation active", "QuitConfirmation inactive", "quit\nquit\n");
        Assert.EndsWith("inactive at (0, 0) rotation 0 sprite none color 1 1 1 alpha 1 fill 1\nquit\nquit\n", output);
    }
}
