/*
 * Drives a launched game with typed host commands (presses, trigger enters, exits and stays, hits
 * with a speed, and waits that advance time) and checks what items, gadgets and level pieces do to
 * the marble, the score and the scene. Each test first reaches a level with PlayTo, which chains
 * GameTest's Launch, StartGame and PassGate. It then finds objects by name through Play.Find and
 * reads private fields through Play.Field. A second game within one test needs EngineLoop.Reset
 * first, because the world is static and outlives the first game.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The items, gadgets and level pieces the marble meets and the ways it is lost, with the reload of a
/// level's gadgets at the checkpoint and the guards against ending twice.
/// </summary>
public class GadgetTests : GameTest
{
    /// <summary>
    /// Starts a game and passes gates until the level of that number is in place.
    /// </summary>
    private void PlayTo(int level)
    {
        Launch();
        StartGame();
        // The bound is inclusive, so PlayTo(2) passes three gates (0, 1 and 2), and even PlayTo(0)
        // passes one.
        for (int gate = 0; gate <= level; gate++)
            PassGate();
    }

    /// <summary>
    /// A small downward velocity set before a stopper batch: a frozen marble then reads exactly
    /// zero, and an untouched one keeps exactly this value.
    /// </summary>
    private static readonly Vector3 Falling = new Vector3(0, -1, 0);

    private static int Score
    {
        get { return PointsManager.Instance.GetCurrentScore; }
    }

    [Fact]
    public void CoinsAndKeysScoreOnceAndTheKeyOpensItsDoor()
    {
        PlayTo(1);
        int score = Score;

        Run("enter Coin Player");
        Assert.Equal(score + 1, Score);
        // A taken coin leaves the scene, so a lookup by name finds nothing.
        Assert.Null(Play.Find("Coin"));

        // The key is entered twice but adds only one point, so a repeated contact with a taken key
        // scores nothing.
        Run("enter Key Player", "enter Key Player");
        Assert.Equal(score + 2, Score);
        Assert.False(Play.Find("KeyMesh").activeSelf);
        // The door counts as open once its lock's collider is off.
        Assert.False(Play.Find("DoorLock").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void TheTutorialsKeyOpensItsDoorWithoutScoringAndItsCoinsCountForThePanel()
    {
        // A first game plays the tutorial level.
        Launch();
        // Unlike StartGame, there is no SetShowTutorial false press here, so the fresh data
        // folder's first game plays the tutorial.
        Run("press GameController.Start_Button", "wait 1", "press PlayerController.StartGameAnimEnded");

        // CoinTutorial1 is entered twice yet the panel counts 1, and the score stays 0, so
        // tutorial coins feed only the panel.
        Run("enter KeyTutorial Player", "enter CoinTutorial1 Player", "enter CoinTutorial1 Player");
        Assert.False(Play.Find("DoorLockTutorial").GetComponent<Collider>().enabled);
        Assert.Equal(0, Score);
        Assert.Equal(1, Play.Find("TutorialPanel(Clone)").GetComponent<TutorialPanel>().coins);
    }

    [Fact]
    public void TapsPushWithTheArrowDriveTheActivatorsPiecesAndFreezeAndReleaseWithTheStopper()
    {
        PlayTo(2);

        // Each gadget batch exits EnableLevel before the marble enters and the tap uses the
        // gadget.
        Run("exit Arrow EnableLevel", "enter Arrow Player", "press GameTouchController.ScreenPointerDown");
        // The arrow's push gives a horizontal speed of 2 in either direction, and its mesh hides
        // as spent.
        Assert.Equal(2f, Mathf.Abs(Play.Marble.velocity.x));
        Assert.False(Play.Find("ArrowMesh").activeSelf);

        Transform rotor = Play.Find("Rotor").transform, mover = Play.Find("Mover").transform, pingPong = Play.Find("PingPong").transform;
        Vector3 moverAt = mover.position, pingPongAt = pingPong.localEulerAngles;
        // The rotor is measured before the activator is used; across this half second the mover
        // and the ping-pong piece must not move.
        float turning = Turned(rotor);
        Assert.Equal(moverAt, mover.position);
        Assert.Equal(pingPongAt, pingPong.localEulerAngles);

        Run("exit Activator EnableLevel", "enter Activator Player", "press GameTouchController.ScreenPointerDown");
        // After the activator the rotor turns the other way at about the same rate, compared to
        // one decimal.
        Assert.Equal(-turning, Turned(rotor), 1);
        Assert.NotEqual(moverAt, mover.position);
        Assert.NotEqual(pingPongAt, pingPong.localEulerAngles);

        Play.Marble.velocity = Falling;
        Run("exit Stopper(Clone) EnableLevel", "enter Stopper(Clone) Player", "press GameTouchController.ScreenPointerDown", "wait 0.5");
        Assert.Equal(Vector3.zero, Play.Marble.velocity);
        Assert.False(Play.Marble.useGravity);

        // Releasing the tap gives the marble its gravity back.
        Run("press GameTouchController.ScreenPointerUp");
        Assert.True(Play.Marble.useGravity);
        // Spent until the checkpoint restores it.
        Play.Marble.velocity = Falling;
        // The spent stopper leaves the falling velocity unchanged.
        Run("enter Stopper(Clone) Player", "press GameTouchController.ScreenPointerDown", "wait 0.5");
        Assert.Equal(Falling, Play.Marble.velocity);

        // Passing ReactivateGadgets shows the meshes again, and the stopper freezes the marble
        // once more.
        Run("press GameTouchController.ScreenPointerUp", "enter ReactivateGadgets Player");
        Assert.True(Play.Find("StopperMesh").activeSelf);
        Assert.True(Play.Find("ActivatorMesh").activeSelf);
        Run("enter Stopper(Clone) Player", "press GameTouchController.ScreenPointerDown", "wait 0.5");
        Assert.Equal(Vector3.zero, Play.Marble.velocity);
    }

    /// <summary>
    /// Degrees the object turns about Z in half a second.
    /// </summary>
    private float Turned(Transform piece)
    {
        float start = piece.eulerAngles.z;
        Run("wait 0.5");
        // Adding 540 keeps the left side positive, since each angle lies in [0, 360), and the
        // result falls in [-180, 180). A turn from 350 to 10 gives (10-350+540)%360-180 = 20; from
        // 10 to 350 it gives -20. A turn of 180 degrees or more in half a second would wrap.
        return (piece.eulerAngles.z - start + 540f) % 360f - 180f;
    }

    [Fact]
    public void AHelperMarbleTakesCoinsAndTheSelectorDiscardsItButAGhostTakesNone()
    {
        // With no marble unlocked the helper is a ghost, its collider off: it touches nothing.
        PlayTo(4);
        int ghostScore = Score;
        // The ghost touching a coin, and the coin touching Helper, must raise no exception and add
        // no point.
        Assert.DoesNotContain("Exception", Run("enter Coin _GhostHelper(Clone)", "enter Coin Helper"));
        Assert.Equal(ghostScore, Score);
        EngineLoop.Reset();

        // With Glass unlocked, the helper is a real marble: its Glass clone exists and its body is
        // not kinematic.
        PlayerPrefsMC.SetString(PlayerPrefsKeys.MarbleIdsUlocked, "Glass;");
        PlayerPrefsMC.SaveFile();
        PlayTo(4);
        GameObject helper = Play.Find("Helper");
        Assert.NotNull(Play.Find("Glass(Clone)"));
        Assert.False(helper.GetComponent<Rigidbody>().isKinematic);

        int score = Score;
        Run("enter Coin Helper");
        Assert.Equal(score + 1, Score);

        // After the selector, the helper has no constraints and moves at speed 1 to three
        // decimals.
        Run("enter MarbleSelector Helper", "wait 0.6");
        Assert.Equal(RigidbodyConstraints.None, helper.GetComponent<Rigidbody>().constraints);
        Assert.Equal(1f, helper.GetComponent<Rigidbody>().velocity.magnitude, 3);
    }

    [Fact]
    public void GatesInsideALevelOpenOnATapOnlyOnceTheMarbleIsThere()
    {
        PlayTo(5);
        ManageGate manageGate = Play.Find("ManageGate").GetComponent<ManageGate>();

        // Entering ManageGate does not start listening for taps until the camera has reached the
        // gate's height, checked after 2.2 seconds.
        Run("enter ManageGate Player");
        Assert.False(Play.Listening(manageGate));
        Run("wait 2.2");
        Assert.Equal(manageGate.transform.position.y, Camera.main.transform.position.y, 3);
        Assert.True(Play.Listening(manageGate));
        Run("press GameTouchController.ScreenPointerDown");
        Assert.False(Play.Listening(manageGate));

        OpenGateTrigger gate = Play.Find("OpenGateTrigger").GetComponent<OpenGateTrigger>();
        // A tap before the marble reaches the trigger leaves the gate shut; after the enter, one
        // tap opens it and ends the listening.
        Run("press GameTouchController.ScreenPointerDown");
        Assert.False(Play.Field<bool>(gate, "gateOpened"));
        Run("enter OpenGateTrigger Player", "press GameTouchController.ScreenPointerDown");
        Assert.True(Play.Field<bool>(gate, "gateOpened"));
        Assert.False(Play.Listening(gate));
    }

    [Fact]
    public void HardHitsBreakBricksAndTheSceneryMovesFollowsAndPhotographs()
    {
        PlayTo(9);

        // A hit at speed 0.5 neither vibrates nor breaks the brick; a hit at 2 does both and shows
        // its parts.
        string soft = Run("hit Brick Player 0.5");
        Assert.True(Play.Find("Brick").GetComponent<Collider>().enabled);
        string hard = Run("hit Brick Player 2");
        Assert.DoesNotContain("Vibrate", soft);
        Assert.Contains("Vibrate", hard);
        Assert.False(Play.Find("Brick").GetComponent<Collider>().enabled);
        Assert.True(Play.Find("BrickPart(Clone)").activeInHierarchy);
        // A broken brick has no collider left to hit.
        Assert.DoesNotContain("Vibrate", Run("hit Brick Player 2"));

        Transform slider = Play.Find("AutoMovementLocal").transform, spinner = Play.Find("LoadingAutoRotation").transform;
        Material sparks = Play.Find("ElectricityMaterial").GetComponent<MeshRenderer>().material;
        Vector3 sliderAt = slider.localPosition;
        Quaternion spinnerAt = spinner.rotation;
        float sparksAt = sparks.GetFloat("_Intensity");
        Run("wait 0.3");
        // The local slider waits for EnableLevel's exit, while the spinner and the sparks'
        // _Intensity change within 0.3 seconds.
        Assert.Equal(sliderAt, slider.localPosition);
        Assert.NotEqual(spinnerAt, spinner.rotation);
        Assert.NotEqual(sparksAt, sparks.GetFloat("_Intensity"));
        Run("exit AutoMovementLocal EnableLevel", "wait 0.3");
        Assert.NotEqual(sliderAt, slider.localPosition);

        Run("enter FollowMeCamera Player", "enter TakeSilentPicture Player", "wait 1.5");
        Assert.Equal(Play.Find("FollowMeCamera").transform.position.y, Camera.main.transform.position.y, 3);
        Assert.True(GameController.Instance.takePicturesManager.PictureGamePresent);
        Run("wait 1.5");
        // The brick's parts are gone three seconds after the break.
        Assert.Null(Play.Find("BrickPart(Clone)"));

        // The wheel queues a turn for each marble that enters and turns again until all are done; the pumps run while
        // the marble stays and fade out when the game ends.
        WheelSelector wheel = Play.Find("Wheel").GetComponent<WheelSelector>();
        Run("enter Wheel Player", "enter Wheel Player", "press WheelSelector.Rotation90Completed");
        // Two entries queue two quarter turns, and one completion has been counted.
        Assert.Equal(2, Play.Field<int>(wheel, "rotationsToDo"));
        Assert.Equal(1, Play.Field<int>(wheel, "rotationsDone"));
        AudioSource pumps = Play.Find("Pumps").GetComponent<AudioSource>();
        Run("exit Pumps EnableLevel", "stay Pumps Player", "press PumpsGroup_OnPlayerStay.HammerSmash", "hit Destroyer Player 5", "wait 3");
        // The destroyer hit ends the game, and within three seconds the pumps' volume has faded to
        // 0.
        Assert.Equal(0f, pumps.volume);
    }

    // A mover with a random start is placed at the point of its sweep that its first moving frame goes on from.
    [Fact]
    public void AMoverWithARandomStartIsPlacedWhereItsSweepGoesOn()
    {
        // A bare mover outside any level, with its private fields set by reflection before the
        // first step runs.
        AutoMovementNew mover = (AutoMovementNew)new GameObject("Mover").AddComponent(typeof(AutoMovementNew));
        typeof(AutoMovementNew).GetField("relativeMovement", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, Vector3.right);
        typeof(AutoMovementNew).GetField("pilotedByActivator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, true);
        EngineLoop.Step();

        // With a unit step along X, x must equal Mathf.PingPong(positionValue, 1): a positionValue
        // of 1.3 gives 0.7.
        Assert.Equal(Mathf.PingPong(Play.Field<float>(mover, "positionValue"), 1), mover.transform.position.x, 4);
    }

    [Theory]
    [InlineData(0, "hit Destroyer Player 4")]
    [InlineData(1, "enter DoorLock Player")]
    [InlineData(7, "hit Electric Player 1")]
    [InlineData(7, "enter NutSlider Player")]
    // Pulled, rolled to the centre, let go once it is still, then taken.
    [InlineData(3, "enter BlackHole(Clone) Player;place Player BlackHole(Clone);wait 1.2;stay BlackHole(Clone) Player")]
    public void DestroyersLockedDoorsElectricityAndBlackHolesEndTheGame(int level, string contacts)
    {
        PlayTo(level);

        // Contacts are separated by ';' so that one InlineData can hold a sequence of commands.
        string output = Run(contacts.Split(';'));
        output += Run("wait 2.5");
        // Within 2.5 seconds of the contact, the marble is held kinematic.
        Assert.True(Play.Marble.isKinematic);
        output += Run("wait 3", "show");
        Assert.Equal(GameController.GameStates.GameEnded, GameController.Instance.GameState);
        // The printed result equals the level number, so level 7 must show "resultScore: Score 7".
        Assert.Contains("resultScore: Score " + level, output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void AnExtraLifeGoesBackToTheLastGateWithTheLevelsGadgetsReloaded()
    {
        // A saved extra marble A makes a loss offer a continue instead of ending the game.
        PlayerPrefsMC.SetString(PlayerPrefsKeys.ExtraMarbleA_ID, "Stone");
        PlayerPrefsMC.SaveFile();
        PlayTo(3);
        // The checkpoint is the gate inside Level_02(Clone), read before the marble is lost.
        Vector3 checkpoint = Play.Find("Level_02(Clone)").GetComponentInChildren<NextLevelGate>().transform.position;

        // The arrow and the stopper used, the black hole's object gone.
        Run("exit Arrow EnableLevel", "exit Stopper(Clone) EnableLevel", "enter Arrow Player", "enter Stopper(Clone) Player",
            "press GameTouchController.ScreenPointerDown", "press GameTouchController.ScreenPointerUp");
        // The black hole is removed by hand so that its return can only come from the reload.
        Object.Destroy(Play.Find("BlackHole(Clone)"));
        Run("hit Destroyer Player 4", "wait 3");
        Assert.Null(Play.Find("BlackHole(Clone)"));
        Assert.False(Play.Find("ArrowMesh").activeSelf);
        Assert.False(Play.Find("StopperMesh").activeSelf);
        Assert.True(Play.Find("extraMarblePanel").activeSelf);
        Assert.NotEqual(GameController.GameStates.GameEnded, GameController.Instance.GameState);

        // Continuing reloads the gadgets and puts the marble 0.1 above the checkpoint, free and
        // wearing Stone. It also clears the saved extra marble id.
        Run("press GameController.ContinueWithExtraMarbleA", "wait 0.5");
        Assert.NotNull(Play.Find("BlackHolePoint").GetComponentInChildren<GadgetBlackHole>());
        Assert.True(Play.Find("ArrowMesh").activeSelf);
        Assert.True(Play.Find("StopperMesh").activeSelf);
        Assert.Equal(checkpoint + Vector3.up * 0.1f, PlayerController.Instance.transform.position);
        Assert.False(Play.Marble.isKinematic);
        Assert.NotNull(Play.Find("Stone(Clone)"));
        Assert.Equal(string.Empty, PlayerPrefsMC.GetString(PlayerPrefsKeys.ExtraMarbleA_ID));
    }

    [Fact]
    public void ASecondBlowOrEndChangesNothing()
    {
        PlayTo(1);

        Run("hit Destroyer Player 4", "hit Destroyer Player 4");
        // Two blows make only one broken marble, found among inactive objects too.
        Assert.Single(EngineLoop.FindAll<MarbleBroken>(true));
        Assert.NotNull(Play.Find("Shard1"));
        Run("wait 3");
        Assert.Equal(GameController.GameStates.GameEnded, GameController.Instance.GameState);
        // The first end saves a total of 1 point.
        Assert.Equal(1, Play.Saved(PlayerPrefsKeys.TotalPoints));

        // A second EndGame clears the shards but neither adds to the saved total nor changes the
        // label.
        Run("press GameController.EndGame", "wait 3");
        Assert.Null(Play.Find("Shard1"));
        Assert.Null(Play.Find("Shard2"));
        Assert.Equal(1, Play.Saved(PlayerPrefsKeys.TotalPoints));
        Assert.Contains("totalPointsLabel: 1", Run("show"));
    }
}
