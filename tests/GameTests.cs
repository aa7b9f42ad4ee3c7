/*
 * Each test builds the scene through Program.LoadScene, as the console start does, and drives it
 * with the script's public button methods and Program.Step, then checks panels, texts, colours and
 * positions. Every test gets its own PlayerPrefs file: the constructor points PLAYERPREFS_PATH at
 * a fresh temporary name. The stub's PlayerPrefs reloads whenever that path changes, so saved
 * values do not carry over between tests. The expected clock texts show 0.02 s taken off per fixed
 * step.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the game as the start does and drives it through the script's public methods
/// and the start's fixed step, with PlayerPrefs in a fresh file.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// The name is unique per test because xUnit makes a new instance of the class for each test.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

    /// <summary>
    /// Parallel runs are off because this variable, PlayerPrefs, Screen and the quit flag are all
    /// process-wide static state.
    /// </summary>
    public GameTests() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
    }

    /// <summary>
    /// Tests that never save leave no file, and File.Delete does not throw when the file is
    /// missing.
    /// </summary>
    public void Dispose() {
        File.Delete(prefs);
    }

    static script Load() {
        return Program.LoadScene(1920, 1080);
    }

    static void Steps(script game, int count) {
        for (int i = 0; i < count; i++) {
            Program.Step(game);
        }
    }

    /// <summary>
    /// Rounds each channel to 0–255 so the expectations match the printed rgb values; for example,
    /// 0.65 × 255 = 165.75 gives 166.
    /// </summary>
    static (int, int, int) Rgb(Color colour) {
        return ((int)Math.Round(colour.r * 255), (int)Math.Round(colour.g * 255), (int)Math.Round(colour.b * 255));
    }

    /// <summary>
    /// x = 8 lies past the right edge, so the next step counts a point and sets the ball again.
    /// </summary>
    static void PushOff(script game) {
        game.ball.transform.position = new Vector3(8, 0, 0);
        Program.Step(game);
    }

    [Fact]
    public void StartUpShowsTheMenuScaledWithMediumAndSavedHighscores() {
        PlayerPrefs.SetInt("hardHS", 7);
        script game = Load();
        Assert.Equal("menuPanel", Program.ActivePanels(game));
        Assert.Equal(5, game.mainCamera.orthographicSize);
        // Panels scale with the screen: 1920 × 0.00085 = 1.632 across for the menu, and 1080 ×
        // 0.0025 = 2.7 up for the movement panel.
        Assert.Equal(1920 * 0.00085f, game.menuPanel.transform.localScale.x);
        Assert.Equal(1080 * 0.0025f, game.movementPanel.transform.localScale.y);
        Assert.InRange(game.ball.transform.position.x, -5f, 5.01f);
        Assert.InRange(game.ball.transform.position.y, -2.5f, 2.51f);
        Assert.Equal((248, 255, 166), Rgb(game.medium.image.color));
        Assert.Equal((255, 255, 255), Rgb(game.easy.image.color));
        Assert.Equal("Highscore: 7", game.hardHS.text);
        Assert.Equal("Highscore: -", game.easyHS.text);
    }

    [Theory]
    [InlineData(1280, 1024, 6)]
    [InlineData(1920, 1200, 5)]
    public void CameraShowsMoreHeightOnlyBelowSixteenByTen(int width, int height, float size) {
        // 1280×1024 has a ratio of 1.25, below 16:10, and gets size 6. 1920×1200 is exactly 16:10
        // and keeps 5.
        Assert.Equal(size, Program.LoadScene(width, height).mainCamera.orthographicSize);
    }

    [Theory]
    [InlineData("easy", 0, "Time: 7,98s Score: 0")]
    [InlineData("hard", 2, "Time: 3,98s Score: 0")]
    [InlineData("none", -1, "Time: 5,98s Score: 0")]
    public void StoredDifficultyIsRestoredAtStart(string stored, int highlighted, string firstStep) {
        // "none" matches no button, so nothing is highlighted (index -1), yet the clock starts at
        // medium's 6 s.
        PlayerPrefs.SetString("difficultySelected", stored);
        script game = Load();
        Button[] buttons = { game.easy, game.medium, game.hard };
        for (int i = 0; i < 3; i++) {
            Assert.Equal(i == highlighted, Rgb(buttons[i].image.color) != (255, 255, 255));
        }
        game.PlayClicked();
        Program.Step(game);
        Assert.Equal(firstStep, game.score.text);
    }

    [Theory]
    [InlineData("easy", 0, 166, 255, 170, "Time: 7,98s Score: 0")]
    [InlineData("medium", 1, 248, 255, 166, "Time: 5,98s Score: 0")]
    [InlineData("hard", 2, 255, 166, 166, "Time: 3,98s Score: 0")]
    public void DifficultyButtonHighlightsSetsTheClockAndIsSaved(string name, int index, int r, int g, int b, string firstStep) {
        script game = Load();
        // Clicking hard first checks that the tested button also clears the earlier highlight back
        // to white.
        game.hardClicked();
        typeof(script).GetMethod(name + "Clicked").Invoke(game, null);
        Button[] buttons = { game.easy, game.medium, game.hard };
        for (int i = 0; i < 3; i++) {
            Assert.Equal(i == index ? (r, g, b) : (255, 255, 255), Rgb(buttons[i].image.color));
        }
        Assert.Equal(name, PlayerPrefs.GetString("difficultySelected"));
        game.PlayClicked();
        Program.Step(game);
        Assert.Equal(firstStep, game.score.text);
    }

    [Fact]
    public void PlayStartsAFreshGameAfterTheLastOne() {
        script game = Load();
        game.PlayClicked();
        PushOff(game);
        // The clock runs out after 6 / 0.02 = 300 steps, plus 6 s for the point, so 600 more steps
        // end the game.
        Steps(game, 600);
        Assert.Equal("Score: 1", game.endScore.text);
        // Moves the player off the origin so that the next Play is seen to put it back at (0, 0).
        game.player.transform.position = new Vector3(3, 3, 0);
        game.PlayClicked();
        Program.Step(game);
        Assert.Equal("scorePanel movementPanel pauseButtonPanel", Program.ActivePanels(game));
        Assert.Equal("Time: 5,98s Score: 0", game.score.text);
        Assert.Equal((0f, 0f), (game.player.transform.position.x, game.player.transform.position.y));
    }

    [Fact]
    public void HeldDirectionsMoveThePlayerOnlyWhilePlaying() {
        script game = Load();
        game.rightPressed();
        Program.Step(game);
        // rightPressed on the menu leaves the player where it is.
        Assert.Equal(0f, game.player.transform.position.x);
        game.PlayClicked();
        game.upPressed();
        Steps(game, 2);
        game.rightReleased();
        game.leftPressed();
        game.downPressed();
        Program.Step(game);
        Assert.Equal(0.1f, game.player.transform.position.x, 4);
        Assert.Equal(0.2f, game.player.transform.position.y, 4);
    }

    [Fact]
    public void PushingTheBallOffScoresAndAddsTime() {
        script game = Load();
        game.PlayClicked();
        // The ball is 0.5 from the player, inside the distance of 1 at which Step carries it
        // along. The expected 10,40 is 6 − 80 × 0.02 = 4.40, plus 6 for the point.
        game.ball.transform.position = new Vector3(0.5f, 0, 0);
        game.rightPressed();
        Steps(game, 80);
        Assert.Equal("Time: 10,40s Score: 1", game.score.text);
        Assert.InRange(game.ball.transform.position.x, -5f, 5.01f);
        Assert.InRange(game.ball.transform.position.y, -2.5f, 2.51f);
    }

    [Theory]
    [InlineData(-7.8f, 0, "Score: 1")]
    [InlineData(0, 4.8f, "Score: 1")]
    [InlineData(0, -4.8f, "Score: 1")]
    [InlineData(7.6f, -4.6f, "Score: 0")]
    public void TheBallScoresPastTheFieldOnEitherSide(float x, float y, string score) {
        // The first three cases lie past an edge and score. (7.6, -4.6) lies inside the field and
        // does not.
        script game = Load();
        game.PlayClicked();
        game.ball.transform.position = new Vector3(x, y, 0);
        Program.Step(game);
        Assert.EndsWith(score, game.score.text);
    }

    [Fact]
    public void TimesUpSavesAFirstGameAndReleasesDirections() {
        script game = Load();
        game.easyClicked();
        game.PlayClicked();
        // Easy gives 8 s: 390 steps take 7.8 s and the next 10 use the rest. The right press made
        // late must not outlast the end, as shown by x = 0 after the next Play.
        Steps(game, 390);
        game.rightPressed();
        Steps(game, 10);
        Assert.Equal("timesUpPanel", Program.ActivePanels(game));
        Assert.Equal("Score: 0", game.endScore.text);
        Assert.Equal("New Highscore!", game.highscoreText.text);
        Assert.Equal("Highscore: 0", game.easyHS.text);
        Assert.True(PlayerPrefs.HasKey("easyHS"));
        game.PlayClicked();
        Program.Step(game);
        Assert.Equal(0f, game.player.transform.position.x);
    }

    [Fact]
    public void TimesUpKeepsAHigherSavedScore() {
        script game = Load();
        game.PlayClicked();
        PushOff(game);
        Steps(game, 600);
        game.PlayClicked();
        // The second game runs out in 300 steps with score 0, under the saved 1, so no "New
        // Highscore!" appears.
        Steps(game, 300);
        Assert.Equal("", game.highscoreText.text);
        game.openMainMenu();
        Assert.Equal("Highscore: 1", game.mediumHS.text);
        Assert.Equal(1, PlayerPrefs.GetInt("mediumHS"));
    }

    [Fact]
    public void HighscoreColourStepsThroughItsShadesAndBack() {
        script game = Load();
        // One green value per step: rising to 185, falling to 146, then rising again.
        int[] greens = { 151, 158, 164, 168, 176, 185, 176, 168, 164, 158, 151, 146, 151, 158 };
        foreach (int green in greens) {
            Program.Step(game);
            Assert.Equal(green, Rgb(game.highscoreText.color).Item2);
        }
    }

    [Fact]
    public void PauseStopsClockAndPlayerAndResumeGoesOn() {
        script game = Load();
        game.PlayClicked();
        game.rightPressed();
        game.pauseButtonClicked();
        Program.Step(game);
        Assert.Equal("scorePanel pausedPanel", Program.ActivePanels(game));
        Steps(game, 10);
        // The 10 paused steps leave the clock and the player as they were. The step after resume
        // takes the clock on to 5,96.
        Assert.Equal("Time: 5,98s Score: 0", game.score.text);
        Assert.Equal(0.1f, game.player.transform.position.x);
        game.resume();
        Program.Step(game);
        Assert.Equal("scorePanel movementPanel pauseButtonPanel", Program.ActivePanels(game));
        Assert.Equal("Time: 5,96s Score: 0", game.score.text);
        Assert.Equal(0.1f, game.player.transform.position.x);
    }

    [Fact]
    public void MenuFromPauseShowsOnlyTheMenuAndSavesABeatenScore() {
        // A saved 0 is beaten by the single point. Leaving through the pause menu saves it.
        PlayerPrefs.SetInt("mediumHS", 0);
        script game = Load();
        game.PlayClicked();
        PushOff(game);
        game.pauseButtonClicked();
        Program.Step(game);
        game.openMainMenu();
        Assert.Equal("menuPanel", Program.ActivePanels(game));
        Assert.Equal("Highscore: 1", game.mediumHS.text);
        Assert.Equal(1, PlayerPrefs.GetInt("mediumHS"));
        // Hard is chosen but never played, so no hard highscore is written.
        game.hardClicked();
        game.howToPlayClicked();
        game.openMainMenu();
        Assert.False(PlayerPrefs.HasKey("hardHS"));
        Assert.Equal("Highscore: -", game.hardHS.text);
    }

    [Fact]
    public void ScorePanelWidensOnceForALongTextAndTheMenuRestoresIt() {
        script game = Load();
        game.easyClicked();
        game.PlayClicked();
        // On easy each point adds 8 s: 8 − 126 × 0.02 + 126 × 8 = 1013.48. The longer text must
        // widen the panel to 1.2 only once, while the text shrinks by 1/1.2 to keep its size.
        for (int i = 0; i < 126; i++) {
            PushOff(game);
        }
        Assert.Equal("Time: 1013,48s Score: 126", game.score.text);
        Assert.Equal(1.2f, game.scorePanel.transform.localScale.x);
        Assert.Equal(1 / 1.2f, game.score.transform.localScale.x, 4);
        game.pauseButtonClicked();
        Program.Step(game);
        game.openMainMenu();
        Assert.Equal(1f, game.scorePanel.transform.localScale.x, 4);
        Assert.Equal(1f, game.score.transform.localScale.x, 4);
    }

    [Fact]
    public void HowToPlayAndChangelogReplaceTheMenu() {
        script game = Load();
        game.howToPlayClicked();
        Assert.Equal("howToPlayPanel", Program.ActivePanels(game));
        game.openMainMenu();
        game.changelogClicked();
        Assert.Equal("changelogPanel", Program.ActivePanels(game));
    }

    [Fact]
    public void AuthorsPageIsOpened() {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // The stub's OpenURL prints the address, so the console is captured to read it.
        Console.SetOut(output);
        Load().openK327EU();
        Console.SetOut(console);
        Assert.Contains("https://alnovel.example", output.ToString());
    }

    [Fact]
    public void QuitEndsTheProgram() {
        script game = Load();
        // Run checks QuitRequested before reading each line, so PlayClicked is never invoked and
        // the menu stays.
        Program.Run(game, new StringReader("quitGame\nPlayClicked\n"));
        Assert.True(Application.QuitRequested);
        Assert.Equal("menuPanel", Program.ActivePanels(game));
    }
}
