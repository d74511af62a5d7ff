// Tests through the game's scripts, with scenes built as the example program builds them and frames run through
// the stand-in's player loop. The scene is global, as in Unity, so the tests run one at a time.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerController4Tests {
    // At pitch 1.0 a beat is 0.668 s, 34 frames; a move starts 0.4 of a beat in and is done by the next beat.
    const string Beat = "34";

    /// <summary>
    /// Positions are compared as text, so they must match the rounded form Vector3.ToString gives,
    /// as in the expected strings.
    /// </summary>
    static string Position(Scene scene) { return scene.player.transform.position.ToString(); }

    /// <summary>
    /// Counts single frames until the beat indicator's x scale grows, which marks the start of a
    /// pulse; the cap of 100 makes a missing pulse fail the assertion instead of looping forever.
    /// </summary>
    static int FramesToNextPulse(Scene scene) {
        int frames = 0;
        float scale;
        // Run("1") takes the 1 as a frame count, leaving no keys, so each pass is one key-less
        // frame; the scale is read before the frame and compared after it.
        do { scale = scene.beatIndicator.transform.localScale.x; scene.Run("1"); frames++; }
        while (scene.beatIndicator.transform.localScale.x <= scale && frames < 100);
        return frames;
    }

    [Fact]
    public void RollsOneTileABeatClimbsTheBlockAndRollsDownTheStep() {
        Scene scene = Scene.Play("PlayerController4");
        // Run presses its keys only in the first frame, and the frame after it clears them, so
        // "right 34" is one press followed by 33 idle frames.
        scene.Run("right " + Beat);
        Assert.Equal("(0.00, 1.00, 1.00)", Position(scene));
        // No key is pressed here, yet the player goes on a tile per beat, so these assertions rely
        // on the controller keeping its direction: up onto the block at z = 2, then down to the
        // lane at z = 3.
        scene.Run(Beat);
        Assert.Equal("(0.00, 2.00, 2.00)", Position(scene));
        scene.Run(Beat);
        Assert.Equal("(0.00, 1.00, 3.00)", Position(scene));
    }

    [Fact]
    public void SpaceWithADirectionJumpsTwoTilesOrOntoABlock() {
        Scene scene = Scene.Play("PlayerController4");
        scene.Run("up space " + Beat);
        Assert.Equal("(-2.00, 1.00, 0.00)", Position(scene));

        // A second Scene.Play starts over at (0, 1, 0); from there a jump to the right ends on top
        // of the block at z = 2 rather than two lane tiles on.
        scene = Scene.Play("PlayerController4");
        scene.Run("right space " + Beat);
        Assert.Equal("(0.00, 2.00, 2.00)", Position(scene));
    }

    [Fact]
    public void FallingIntoTheDeathZoneComesBackAtTheStart() {
        Scene scene = Scene.Play("PlayerController4");
        scene.Run("up space " + Beat);
        scene.Run("50");
        // Tested against 0 and not an exact value, since the frame in which the fall has got to
        // depends on when the jump ends.
        Assert.True(scene.player.transform.position.y < 0);
        scene.Run("up 60");   // no input while dying
        // No checkpoint was touched, so the player comes back at the starting position that
        // AddPlayer set.
        Assert.Equal("(0.00, 1.00, 0.00)", Position(scene));
    }

    [Fact]
    public void LandingOnALowerLedgeComesBackAfterLyingStill() {
        Scene scene = Scene.Play("PlayerController4");
        // The ledges stand at y = -2, so a player resting on one has its centre near y = -1; the
        // third argument compares to one decimal place.
        scene.Run("down 60");
        Assert.Equal(-1f, scene.player.transform.position.y, 1);
        // After 60 frames the player still lies on the ledge, and within 40 more frames it is back
        // at the start.
        scene.Run("60");
        Assert.Equal(-1f, scene.player.transform.position.y, 1);
        scene.Run("40");
        Assert.Equal("(0.00, 1.00, 0.00)", Position(scene));
    }

    [Fact]
    public void ACheckpointPlaysItsParticlesAndBecomesTheStart() {
        Scene scene = Scene.Play("PlayerController4");
        scene.Run("left " + Beat);
        Assert.All(scene.checkpoint.particlePoints, p => Assert.True(p.GetComponent<ParticleSystem>().isPlaying));
        // The player comes back at the checkpoint's tile, z = -1, rather than at (0, 1, 0).
        scene.Run("150");
        Assert.Equal("(0.00, 1.00, -1.00)", Position(scene));
    }

    [Fact]
    public void TheWinPointPlaysItsParticlesLaunchesThePlayerAndEndsInput() {
        Scene scene = Scene.Play("PlayerController4");
        // 220 frames after one press carry the player along the lane to the WinPoint trigger above
        // z = 6.
        scene.Run("right 220");
        Assert.True(scene.winPoint.winParticles.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(scene.player.transform.position.y > 5);
        // Counts and z are taken before the next Run, so the later assertions show that neither
        // the left nor the b press has any effect.
        int bops = scene.player.GetComponent<Animator>().triggered.Count;
        float z = scene.player.transform.position.z;
        scene.Run("left b 200");
        Assert.Equal(bops, scene.player.GetComponent<Animator>().triggered.Count);
        Assert.Equal(z, scene.player.transform.position.z);
    }

    [Fact]
    public void BTriggersBop() {
        Scene scene = Scene.Play("PlayerController4");
        scene.Run("b 1");
        // Exactly one entry is expected, so a single frame with B held sets no other trigger.
        Assert.Equal(new[] { "Bop" }, scene.player.GetComponent<Animator>().triggered);
    }

    [Fact]
    public void PageUpAndPageDownMoveThePitchWithinItsLevelsAndTheBeatFollows() {
        Scene scene = Scene.Play("PlayerController4");
        AudioSource music = scene.player.GetComponent<AudioSource>();
        // At pitch 1.0 the first pulse comes 34 frames after the start.
        Assert.Equal(34, FramesToNextPulse(scene));
        scene.Run("pageup 1");
        scene.Run("pageup 1");
        scene.Run("pageup 1");
        Assert.Equal(1.2f, music.pitch);
        // The count thrown away here starts mid-beat; the next one starts just after a pulse and
        // so measures a whole beat.
        FramesToNextPulse(scene);
        // At pitch 1.2 a beat is 0.668 / 1.2 ≈ 0.557 s, between 27 and 28 frames of 0.02 s.
        Assert.Equal(27, FramesToNextPulse(scene));
        for (int i = 0; i < 5; i++) scene.Run("pagedown 1");
        Assert.Equal(0.8f, music.pitch);
        FramesToNextPulse(scene);
        // At pitch 0.8 a beat is 0.668 / 0.8 ≈ 0.835 s, between 41 and 42 frames.
        Assert.Equal(41, FramesToNextPulse(scene));
    }

    [Fact]
    public void TheIndicatorPulsesOnTheBeatAndPressesMoveTheMultiplier() {
        Scene scene = Scene.Play("PlayerController4");
        Text multiplier = scene.scoreCounter.TextObj_.GetComponent<Text>();
        Assert.Equal(34, FramesToNextPulse(scene));
        // Each press falls on the first frame after a pulse, because the count before it ended on
        // one and each Run lasts one beat.
        for (int i = 0; i < 6; i++) scene.Run("space " + Beat);   // just after each beat
        Assert.Equal("1.1", multiplier.text);

        scene = Scene.Play("PlayerController4");
        multiplier = scene.scoreCounter.TextObj_.GetComponent<Text>();
        // 17 frames, half of a 34-frame beat, move every later press to the middle between two
        // pulses.
        scene.Run("17");
        for (int i = 0; i < 6; i++) scene.Run("space " + Beat);   // halfway between beats
        Assert.Equal("0.9", multiplier.text);
    }
}

/// <summary>
/// Tests single scripts: the recorder, the score counter, the camera and the editor's level pieces.
/// </summary>
public class PartTests {
    [Fact]
    public void BeatRecorderRecordsTapsAndSavesThem() {
        string folder = Directory.CreateTempSubdirectory().FullName, before = Directory.GetCurrentDirectory();
        // The recorder writes Assets/sounds/beat.txt relative to the working directory, so the
        // test works in a temporary folder that has that path.
        Directory.CreateDirectory(Path.Combine(folder, "Assets", "sounds"));
        Directory.SetCurrentDirectory(folder);
        // The working directory belongs to the whole process; the finally block restores it and
        // deletes the folder even when an assertion fails.
        try {
            Scene scene = Scene.Record();
            scene.Run("space 30");
            scene.Run("space 1");
            Assert.True(scene.beatIndicator.transform.localScale.x > 1f);   // the pulse eases back to 1 from above
            scene.Run("escape 1");
            Assert.Equal(2, scene.recorder.beats_.Count);
            // The file is expected to hold the count, then each recorded beat, each followed by
            // ';'.
            Assert.Equal($"2;{scene.recorder.beats_[0]};{scene.recorder.beats_[1]};", File.ReadAllText("Assets/sounds/beat.txt"));
        } finally {
            Directory.SetCurrentDirectory(before);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ScoreCounterRaisesOnEnoughGoodInputsAndLowersOnEnoughBadOnes() {
        Scene scene = Scene.Play("PlayerController4");
        // Start is only called by PlayerLoop.Frame, so one frame is run before Input is called
        // directly.
        scene.Run("1");
        Text text = scene.scoreCounter.TextObj_.GetComponent<Text>();
        for (int i = 0; i < 5; i++) scene.scoreCounter.Input(scene.scoreCounter.MaximumFault_);
        // Five inputs at the maximum fault do not yet change the text; the sixth, with no fault,
        // raises it to 1.1.
        Assert.Equal("", text.text);
        scene.scoreCounter.Input(0f);
        Assert.Equal("1.1", text.text);
        scene.Run("2");
        // Two frames after the rise, the text's scale is still above 1.
        Assert.True(text.transform.localScale.x > 1f);
        scene.scoreCounter.Input(1f);
        Assert.Equal("1.1", text.text);
        scene.scoreCounter.Input(1f);
        Assert.Equal("1", text.text);
    }

    [Fact]
    public void TheCameraFollowsAtItsStartingOffset() {
        Scene scene = Scene.Play("PlayerController");
        scene.Run("right 40");
        // The camera starts at (6, 6, -6) with the player at (0, 1, 0); after a roll to (0, 1, 1)
        // it keeps that same offset and is at (6, 6, -5).
        Assert.Equal("(6.00, 6.00, -5.00)", scene.camera.position.ToString());
    }

    [Theory]
    [InlineData("TileCubeController", "(2.00, 1.00, 2.00) (0.00, 100.00, 0.00) (2.00, 2.00, 2.00) 0.05/1")]
    [InlineData("TileCubeController2", "(1.00, 0.00, 3.00) (0.00, 100.00, 0.00) (2.00, 2.00, 2.00) 0.05/1")]
    [InlineData("TileBigCubeController", "(1.00, 0.00, 3.00) (0.00, 100.00, 0.00) (6.00, 2.00, 6.00) 0.05/1")]
    [InlineData("TileMediumCubeController", "(1.00, 0.00, 3.00) (0.00, 100.00, 0.00) (4.00, 2.00, 4.00) 0.05/1")]
    [InlineData("TileFloorController", "(2.00, 0.00, 2.00) (0.00, 100.00, 0.00) (0.20, 0.20, 0.20) 0.05/1")]
    [InlineData("TileRidgeController", "(1.00, 1.00, 3.00) (0.00, 100.00, 0.00) (2.00, 2.00, 2.00) 0.05/1")]
    [InlineData("TileRidgeController2", "(1.00, 0.00, 3.00) (0.00, 90.00, 0.00) (2.00, 2.00, 1.00) 0.05/1")]
    [InlineData("TileWallController", "(2.00, 0.00, 2.00) (90.00, 90.00, 0.00) (0.20, 0.20, 0.20) 0.05/1")]
    [InlineData("TileWallBigController", "(1.00, 0.00, 3.00) (0.00, 90.00, 0.00) (2.00, 2.00, 6.00) 0.05/1")]
    [InlineData("TileWallSmallController", "(1.00, 0.00, 3.00) (0.00, 90.00, 0.00) (2.00, 2.00, 4.00) 0.05/1")]
    [InlineData("DonutController", "(2.00, 1.00, 2.00) (0.00, 90.00, 0.00) (10.00, 10.00, 10.00) 0/0")]
    [InlineData("WinPoint", "(2.00, 0.00, 2.00) (0.00, 100.00, 0.00) (10.00, 10.00, 10.00) 0/0")]
    public void InTheEditorAPieceSnapsToTheGridAndTakesItsLook(string piece, string expected) {
        // Edit sets Application.isPlaying to false, so only [ExecuteInEditMode] scripts get Start
        // and Update in these frames.
        Scene scene = Scene.Edit();
        scene.Run("tileSize 2");
        // Each Run in the editor adds one piece and runs one frame; only the first piece,
        // pieces[0], is checked.
        scene.Run(piece + " 1.3 0.4 2.9 100");
        scene.Run(piece + " 1.3 0.4 2.9 100");   // a second editor frame keeps it where it is
        Transform t = scene.pieces[0].transform;
        Material material = scene.pieces[0].GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Equal(expected, $"{t.position} {t.rotation.eulerAngles} {t.localScale} {material.GetFloat("_GridThickness")}/{material.GetFloat("_GridOpacity")}");
    }

    [Fact]
    public void InTheEditorTheTileSizeIsAtLeastOne() {
        Scene scene = Scene.Edit();
        scene.Run("tileSize 0.5");
        // 0.5 is read back as 1 after the single frame that Run runs.
        Assert.Equal(1f, scene.gameController.tileSize);
    }
}

/// <summary>
/// The earlier controllers, each played in the same built scene as PlayerController4.
/// </summary>
public class EarlierControllerTests {
    static string Position(Scene scene) { return scene.player.transform.position.ToString(); }

    [Fact]
    public void PlayerControllerRollsClimbsAndRollsDownAnEdge() {
        Scene scene = Scene.Play("PlayerController");
        // Unlike PlayerController4, each tile takes its own press.
        scene.Run("right 20");
        Assert.Equal("(0.00, 1.00, 1.00)", Position(scene));
        scene.Run("right 20");
        Assert.Equal("(0.00, 2.00, 2.00)", Position(scene));
        scene.Run("right 20");
        Assert.Equal("(0.00, 1.00, 3.00)", Position(scene));

        scene = Scene.Play("PlayerController");
        scene.player.GetComponent<PlayerController>().moveSpeed = 0.15f;   // 7.5 steps a roll at 50 frames a second
        scene.Run("right 20");
        Assert.Equal("(0.00, 1.00, 1.00)", Position(scene));
    }

    [Fact]
    public void PlayerController2StepsClimbsWithSpaceAndDrops() {
        // PlayerController2 moves in the same frame as the key press.
        Scene scene = Scene.Play("PlayerController2");
        scene.Run("right 1");
        Assert.Equal("(0.00, 1.00, 1.00)", Position(scene));
        // The block at z = 2 stops a plain step; space is what climbs onto it.
        scene.Run("right 1");
        Assert.Equal("(0.00, 1.00, 1.00)", Position(scene));
        scene.Run("space 1");
        Assert.Equal("(0.00, 2.00, 2.00)", Position(scene));
        scene.Run("right 1");
        Assert.Equal("(0.00, 1.00, 3.00)", Position(scene));
    }

    [Fact]
    public void PlayerController3RollsAndSprintsTwoTilesWithSpaceHeld() {
        Scene scene = Scene.Play("PlayerController3");
        scene.Run("up 20");
        Assert.Equal("(-1.00, 1.00, 0.00)", Position(scene));
        scene = Scene.Play("PlayerController3");
        // Space is held in the same frame as up, and the sprint covers two tiles.
        scene.Run("up space 20");
        Assert.Equal("(-2.00, 1.00, 0.00)", Position(scene));
        scene = Scene.Play("PlayerController3");
        scene.player.GetComponent<PlayerController3>().moveSpeed = 0.25f;
        // A different moveSpeed still ends the roll on the tile within 20 frames.
        scene.Run("up 20");
        Assert.Equal("(-1.00, 1.00, 0.00)", Position(scene));
    }
}
