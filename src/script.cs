/*
 * Runs a one-screen timed game and its menus from a single MonoBehaviour. Start sizes the panels
 * for the screen and restores the saved difficulty. PlayClicked starts a round; FixedUpdate then
 * moves the player while on-screen buttons are held and counts the clock down one tick per fixed
 * step. When the ball leaves the play area, FixedUpdate scores a point, adds time and respawns the
 * ball. The playing and paused flags decide whether FixedUpdate runs the game or cycles the
 * high-score text colour, and a pause requested by button takes effect on the next fixed step.
 * High scores are kept in PlayerPrefs under the difficulty name plus "HS".
 */
using UnityEngine;
using UnityEngine.UI;

public class script : MonoBehaviour {

    public GameObject scorePanel;
    public GameObject menuPanel;
    public GameObject timesUpPanel;
    public GameObject movementPanel;
    public GameObject pausedPanel;
    public GameObject howToPlayPanel;
    public GameObject changelogPanel;
    public GameObject pauseButtonPanel;
    /// <summary>
    /// scoreCountDown is the number of fixed-step ticks given at start and added per ball scored.
    /// easy, medium and hard set 400, 300 and 200, which is 8, 6 and 4 seconds at 50 ticks per second.
    /// </summary>
    int scoreCountDown = 300;

    public Button easy;
    public Button medium;
    public Button hard;

    public Text easyHS;
    public Text mediumHS;
    public Text hardHS;

    private bool upHeld;
    private bool downHeld;
    private bool leftHeld;
    private bool rightHeld;

    public Button up;
    public Button down;
    public Button left;
    public Button right;

    public Camera mainCamera;
    public GameObject player;
    public GameObject ball;
    public Text score;
    public Text highscoreText;
    public Text endScore;

    /// <summary>
    /// Remaining time in fixed-step ticks; Update shows it divided by 50 as seconds.
    /// </summary>
    int timeInt;
    int scoreInt;
    /// <summary>
    /// True only while a round is running; FixedUpdate moves the player, runs the clock and checks
    /// the ball only when this is set.
    /// </summary>
    bool playing;
    /// <summary>
    /// Set by the pause button and acted on by FixedUpdate; openMainMenu reads it to tell whether a
    /// round was abandoned mid-game.
    /// </summary>
    bool paused;

    /// <summary>
    /// Holds "easy", "medium" or "hard" and is the prefix of the PlayerPrefs high-score key.
    /// </summary>
    string difficultySelected;

    /// <summary>
    /// Makes Update fill the high-score labels once, on its first frame.
    /// </summary>
    bool setUpTheHighscores;

    /// <summary>
    /// Seven RGB triples in 0–255, read three at a time to colour the high-score text.
    /// </summary>
    float[] hsColours = new float[] { 250, 146, 31, 250, 151, 41, 250, 158, 56, 250, 164, 69, 251, 168, 77, 251, 176, 94, 252, 185, 112 };
    /// <summary>
    /// Index of the green value of the current triple, so the triple is read at hsColourId - 1,
    /// hsColourId and hsColourId + 1; it moves by 3 and stays between 1 and 19.
    /// </summary>
    int hsColourId = 1;

    /// <summary>
    /// Records that the score panel was stretched by 1.2 so openMainMenu can undo it exactly once.
    /// </summary>
    bool widenedTheScorePanel;
    bool hsBackwards;

    private void Start() {
        // Uses integer division, so a 1600x1200 screen compares 100 with 120 and gets the larger
        // orthographic size.
        if (Screen.width / 16 < Screen.height / 10) {
            mainCamera.orthographicSize = 6;
        }

        pausedPanel.SetActive(false);
        scorePanel.SetActive(false);
        menuPanel.SetActive(true);
        timesUpPanel.SetActive(false);
        movementPanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        changelogPanel.SetActive(false);
        pauseButtonPanel.SetActive(false);
        // Places the ball at a random point in the middle of the field, at the player's depth.
        ball.transform.position = new Vector3(Random.Range(-5.0f, 5.01f), Random.Range(-2.5f, 2.51f), player.transform.position.z);
  
        // Scales the movement pad with screen height, so an 800-pixel-high screen gives scale 2.
        // The next line moves the pad by (2 - 1) * 150 + 10 = 160 on x and y to keep it in view
        // after growing.
        movementPanel.transform.localScale = new Vector3(Screen.height * 0.0025f, Screen.height * 0.0025f, movementPanel.transform.localScale.z);
        movementPanel.transform.position = new Vector3(movementPanel.transform.position.x + (movementPanel.transform.localScale.x - 1) * 150 + 10, movementPanel.transform.position.y + (movementPanel.transform.localScale.y - 1) * 150 + 10, movementPanel.transform.localScale.z);

        // The menu scales with screen width, so 1920 pixels gives 1.632. The other panels use 0.66
        // of that factor, about 1.08.
        menuPanel.transform.localScale = new Vector3(Screen.width * 0.00085f, Screen.width * 0.00085f, menuPanel.transform.localScale.z);
        if (menuPanel.transform.localScale.y > Screen.height) {
            menuPanel.transform.localScale = new Vector3(Screen.height * 0.00085f * 1.7f, Screen.height * 0.00085f * 1.7f, menuPanel.transform.localScale.z);
        }

        timesUpPanel.transform.localScale = new Vector3(Screen.width * 0.00085f * 0.66f, Screen.width * 0.00085f * 0.66f, menuPanel.transform.localScale.z);
        if (timesUpPanel.transform.localScale.y > Screen.height) {
            timesUpPanel.transform.localScale = new Vector3(Screen.height * 0.00085f * 0.66f * 1.6f, Screen.height * 0.00085f * 0.66f * 1.6f, menuPanel.transform.localScale.z);
        }

        pausedPanel.transform.localScale = new Vector3(Screen.width * 0.00085f * 0.66f, Screen.width * 0.00085f * 0.66f, menuPanel.transform.localScale.z);
        if (pausedPanel.transform.localScale.y > Screen.height) {
            pausedPanel.transform.localScale = new Vector3(Screen.height * 0.00085f * 0.66f * 1.6f, Screen.height * 0.00085f * 0.66f * 1.6f, menuPanel.transform.localScale.z);
        }

        howToPlayPanel.transform.localScale = new Vector3(Screen.width * 0.00085f * 0.66f, Screen.width * 0.00085f * 0.66f, menuPanel.transform.localScale.z);
        if (howToPlayPanel.transform.localScale.y > Screen.height) {
            howToPlayPanel.transform.localScale = new Vector3(Screen.height * 0.00085f * 0.66f * 1.6f, Screen.height * 0.00085f * 0.66f * 1.6f, menuPanel.transform.localScale.z);
        }

        changelogPanel.transform.localScale = new Vector3(Screen.width * 0.00085f * 0.66f, Screen.width * 0.00085f * 0.66f, menuPanel.transform.localScale.z);
        if (changelogPanel.transform.localScale.y > Screen.height) {
            changelogPanel.transform.localScale = new Vector3(Screen.height * 0.00085f * 0.66f * 1.6f, Screen.height * 0.00085f * 0.66f * 1.6f, menuPanel.transform.localScale.z);
        }

        // With no stored choice, medium is used and highlighted. A stored value other than the
        // three names leaves scoreCountDown at 300 and highlights no button.
        if (PlayerPrefs.HasKey("difficultySelected")) {
            switch (PlayerPrefs.GetString("difficultySelected")) {
                case ("easy"):
                    easy.image.color = new Color(166f / 255f, 255f / 255f, 170f / 255f);
                    scoreCountDown = 400;
                    difficultySelected = "easy";
                    break;
                case ("medium"):
                    medium.image.color = new Color(248f / 255f, 255f / 255f, 166f / 255f);
                    scoreCountDown = 300;
                    difficultySelected = "medium";
                    break;
                case ("hard"):
                    hard.image.color = new Color(255f / 255f, 166f / 255f, 166f / 255f);
                    scoreCountDown = 200;
                    difficultySelected = "hard";
                    break;
                default:
                    break;
            }
        } else {
            medium.image.color = new Color(248f / 255f, 255f / 255f, 166f / 255f);
            scoreCountDown = 300;
            difficultySelected = "medium";
        }

        
    }

    // Update is called once per frame
    void Update() {
        // Renders seconds with two decimals: 300 ticks gives "6", which the length checks pad to
        // "6,00", and 325 ticks gives "6,5", padded to "6,50".
        string scoreString = (timeInt / 50.0f).ToString().Replace('.', ','); //ye i know dumb but fixes ","
        if (scoreString.Length == (timeInt / 50).ToString().Length) {
            scoreString += ",00";
        }
        if (scoreString.Length == (timeInt / 50).ToString().Length + 2) {
            scoreString += "0";
          }
        score.text = "Time: " + scoreString + "s Score: " + scoreInt.ToString();

        // Once the text grows past 24 characters in a round, the panel is widened by 1.2 and the
        // text narrowed by the same factor, so the text keeps its look.
        if (score.text.Length > 24 && widenedTheScorePanel == false && playing == true) {
            scorePanel.transform.localScale = new Vector3(scorePanel.transform.localScale.x * 1.2f, scorePanel.transform.localScale.y, scorePanel.transform.localScale.z);
            widenedTheScorePanel = true;
            score.transform.localScale = new Vector3(score.transform.localScale.x / 1.2f, score.transform.localScale.y, score.transform.localScale.z);
        }

        if (setUpTheHighscores == false) {
            updateHighscores();
            setUpTheHighscores = true;
        }
    }

    private void FixedUpdate() {
        if (playing == true) {
            // Each held direction moves the player 0.1 units per fixed step, so two held buttons
            // move it diagonally.
            if (leftHeld) {
                player.transform.position = new Vector3(player.transform.position.x - 0.1f, player.transform.position.y, player.transform.position.z);
            }

            if (downHeld) {
                player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y - 0.1f, player.transform.position.z);
            }

            if (rightHeld) {
                player.transform.position = new Vector3(player.transform.position.x + 0.1f, player.transform.position.y, player.transform.position.z);
            }

            if (upHeld) {
                player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + 0.1f, player.transform.position.z);
            }

            // Pausing stops play and clears every held flag, so no direction stays latched after
            // resume.
            if (paused == true) {
                playing = false;
                pausedPanel.SetActive(true);
                leftHeld = false;
                upHeld = false;
                downHeld = false;
                rightHeld = false;
                movementPanel.SetActive(false);
                pauseButtonPanel.SetActive(false);
            }

            // The tick still counts down on the step that pauses.
            timeInt--;
            if (timeInt < 1) {

                playing = false;
                // A missing key counts as beaten, so the first finished round on a difficulty is
                // always saved, even at 0.
                if (scoreInt > PlayerPrefs.GetInt(difficultySelected + "HS") || !PlayerPrefs.HasKey(difficultySelected + "HS")) {
                    PlayerPrefs.SetInt(difficultySelected + "HS", scoreInt);
                    updateHighscores();
                    highscoreText.text = "New Highscore!";
                }else {
                    highscoreText.text = "";
                }
                endScore.text = "Score: " + scoreInt.ToString();
                scorePanel.SetActive(false);
                timesUpPanel.SetActive(true);
                movementPanel.SetActive(false);
                pauseButtonPanel.SetActive(false);
                leftHeld = false;
                upHeld = false;
                downHeld = false;
                rightHeld = false;
            }

            // The ball counts as scored once it passes 7.7 units horizontally or 4.7 vertically
            // from the centre. Each score adds scoreCountDown ticks, so 300 on medium gives 6 more
            // seconds.
            if (ball.transform.position.y > 4.7f || ball.transform.position.y < -4.7f || ball.transform.position.x > 7.7f || ball.transform.position.x < -7.7f) {
                timeInt += scoreCountDown;
                scoreInt++;
                ball.transform.position = new Vector3(Random.Range(-5.0f, 5.01f), Random.Range(-2.5f, 2.51f), player.transform.position.z);
            }
        }else {
            // While no round runs, the colour index bounces 1, 4, …, 19 and back, changing to the
            // next triple on each fixed step.
            if (hsBackwards == true) {
                hsColourId -= 3;
            }else {
                hsColourId += 3;
            }

            if (hsColourId > 18) {
                hsBackwards = true;
            }

            if (hsColourId < 4) {
                hsBackwards = false;
            }

            highscoreText.color = new Color(hsColours[hsColourId - 1] / 255f, hsColours[hsColourId] / 255f, hsColours[hsColourId + 1] / 255f);
        }
    }

    /// <summary>
    /// The clock resets to the current difficulty's scoreCountDown, so a difficulty change takes
    /// effect from the next game.
    /// </summary>
    public void PlayClicked() {
        // Resets the clock and score and puts the player back at the origin with no rotation.
        playing = true;
        timeInt = scoreCountDown;
        scoreInt = 0;

        scorePanel.SetActive(true);
        movementPanel.SetActive(true);
        pauseButtonPanel.SetActive(true);

        menuPanel.SetActive(false);
        timesUpPanel.SetActive(false);

        ball.transform.position = new Vector3(Random.Range(-5.0f, 5.01f), Random.Range(-2.5f, 2.51f), ball.transform.position.z);
        player.transform.position = new Vector3(0, 0, player.transform.position.z);
        player.transform.rotation = new Quaternion(0, 0, 0, 1);
    }

    /// <summary>
    /// Opens a fixed address in the platform's browser.
    /// </summary>
    public void openK327EU() {
        Application.OpenURL("https://alnovel.example");
    }

    public void quitGame() {
        Application.Quit();
    }


    /// <summary>
    /// The highlight, scoreCountDown, the saved pref and difficultySelected change together.
    /// difficultySelected also forms the high-score key, as in "easyHS".
    /// </summary>
    public void easyClicked() {
        medium.image.color = Color.white;
        easy.image.color = new Color(166f / 255f, 255f / 255f, 170f / 255f);
        hard.image.color = Color.white;
        scoreCountDown = 400;
        PlayerPrefs.SetString("difficultySelected", "easy");
        difficultySelected = "easy";
    }

    /// <summary>
    /// Sets the medium clock and colours, as easyClicked does for easy.
    /// </summary>
    public void mediumClicked() {
        medium.image.color = new Color(248f / 255f, 255f / 255f, 166f / 255f);
        easy.image.color = Color.white;
        hard.image.color = Color.white;
        scoreCountDown = 300;
        PlayerPrefs.SetString("difficultySelected", "medium");
        difficultySelected = "medium";
    }

    /// <summary>
    /// Sets the hard clock and colours, as easyClicked does for easy.
    /// </summary>
    public void hardClicked() {
        medium.image.color = Color.white;
        easy.image.color = Color.white;
        hard.image.color = new Color(255f / 255f, 166f / 255f, 166f / 255f);
        scoreCountDown = 200;
        PlayerPrefs.SetString("difficultySelected", "hard");
        difficultySelected = "hard";
    }

    /// <summary>
    /// Only labels whose key exists are written, so a difficulty never played keeps its label's
    /// existing text.
    /// </summary>
    void updateHighscores() {
        if (PlayerPrefs.HasKey("easyHS")) {
            easyHS.text = "Highscore: " + PlayerPrefs.GetInt("easyHS");
        }
        if (PlayerPrefs.HasKey("mediumHS")) {
            mediumHS.text = "Highscore: " + PlayerPrefs.GetInt("mediumHS");
        }
        if (PlayerPrefs.HasKey("hardHS")) {
            hardHS.text = "Highscore: " + PlayerPrefs.GetInt("hardHS");
        }
    }

    /// <summary>
    /// Leaving a paused game through the menu also saves its score as a high score when it beats
    /// the stored one. Times-up has saved its score already, and how-to-play and changelog have
    /// no game, so those leave the high scores alone.
    /// </summary>
    public void openMainMenu() {
        // Hides every panel except the menu, so this works from any screen.
        pausedPanel.SetActive(false);
        movementPanel.SetActive(false);
        pauseButtonPanel.SetActive(false);
        scorePanel.SetActive(false);
        menuPanel.SetActive(true);
        timesUpPanel.SetActive(false);
        howToPlayPanel.SetActive(false);
        changelogPanel.SetActive(false);
        
        if (paused == true && (scoreInt > PlayerPrefs.GetInt(difficultySelected + "HS") || !PlayerPrefs.HasKey(difficultySelected + "HS"))) {
            PlayerPrefs.SetInt(difficultySelected + "HS", scoreInt);
            updateHighscores();
        }
        // Clearing the flag here keeps the next round's first fixed step from pausing at once.
        paused = false;

        // Divides by the same 1.2 that Update multiplied by, so the panel and text return to their
        // first size for the next round.
        if(widenedTheScorePanel == true) {
            score.text = "";
            scorePanel.transform.localScale = new Vector3(scorePanel.transform.localScale.x / 1.2f, scorePanel.transform.localScale.y, scorePanel.transform.localScale.z);
            widenedTheScorePanel = false;
            score.transform.localScale = new Vector3(score.transform.localScale.x * 1.2f, score.transform.localScale.y, score.transform.localScale.z);
        }
    }

    /// <summary>
    /// Reverses the pause; the held flags were already cleared when play stopped.
    /// </summary>
    public void resume() {
        paused = false;
        playing = true;
        pausedPanel.SetActive(false);
        movementPanel.SetActive(true);
        pauseButtonPanel.SetActive(true);
    }

    public void howToPlayClicked() {
        howToPlayPanel.SetActive(true);
        menuPanel.SetActive(false);
    }

    public void changelogClicked() {
        changelogPanel.SetActive(true);
        menuPanel.SetActive(false);
    }


    /// <summary>
    /// Only raises the flag; FixedUpdate stops play on its next step while a round is running.
    /// </summary>
    public void pauseButtonClicked() {
        paused = true;
    }


    /// <summary>
    /// Each Pressed and Released pair sets or clears one direction flag, which FixedUpdate reads on
    /// each step.
    /// </summary>
    public void upPressed() {
        upHeld = true;
    }

    public void upReleased() {
        upHeld = false;
    }

    public void downPressed() {
        downHeld = true;
    }

    public void downReleased() {
        downHeld = false;
    }

    public void rightPressed() {
        rightHeld = true;
    }

    public void rightReleased() {
        rightHeld = false;
    }

    public void leftPressed() {
        leftHeld = true;
    }


    public void leftReleased() {
        leftHeld = false;
    }
}
