/*
 * Drives whole-game scenarios through a simulated frame loop. Each test builds a scene from
 * helper-made ground, runners, paths, pickups and an exit, then holds keys on the simulated Input
 * and advances time with Simulation. It then asserts velocities, positions, scores, ranks, arrival
 * counts and the active scene index. Runner connects a MainCharacter to key-driven move and jump
 * inputs, path ranking, a score and a hook whose aim is a constant input that starts with no
 * value, so tests steer the hook by toggling that constant. Keys set with Input.SetKey stay down
 * until released, which is why Press exists for single taps.
 */
using System.Collections.Generic;
using Telrolin.General.Input;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class GameTests : SceneTest
    {
        /// <summary>
        /// Builds a Player-tagged runner centred at height 0.5, so its unit box rests on the
        /// ground's top face at y 0. Move input is A against the given right key while held; jump
        /// is the jump key on press only, so holding it does not repeat jumps. Passing a different
        /// right key lets two runners in one scene be driven apart. The rope and body children give
        /// the hook a LineRenderer and the character an Animator child.
        /// </summary>
        private static MainCharacter Runner(string name, float x, KeyCode right = KeyCode.D, KeyCode jump = KeyCode.W)
        {
            var character = new GameObject(name) { tag = "Player" };
            character.transform.position = new Vector2(x, 0.5f);
            character.AddComponent<BoxCollider2D>();
            var main = character.AddComponent<MainCharacter>();
            main.moveInput = Keys(character, KeyCode.A, right, Utils.Phase.ON_HOLD);
            main.jumpInput = Keys(character, KeyCode.None, jump, Utils.Phase.ON_PRESSED);
            character.AddComponent<LevelPathAgentRank>();
            character.AddComponent<ScoreAgent>();
            var hook = character.AddComponent<HookThrow>();
            hook.source = character.transform;
            // Mask with only bit 8 set; the hook tests put their ledge and blocks on layer 8 to
            // match it.
            hook.hitMask = 1 << 8;
            // The aim starts with its has-value flag cleared, and tests start throws by giving it
            // a direction and setting the flag, and end them by clearing it.
            hook.directionInput = character.AddComponent<AnalogInput2DConstant>();
            ((AnalogInput2DConstant)hook.directionInput).SetHasValue(false);
            var rope = new GameObject(name + " rope");
            rope.transform.SetParent(character.transform);
            hook.hookRenderer = rope.AddComponent<LineRenderer>();
            var body = new GameObject(name + " body");
            body.transform.SetParent(character.transform);
            body.AddComponent<Animator>();
            return main;
        }

        /// <summary>
        /// Low key drives the negative side and high key the positive side; the phase selects held
        /// keys or press edges. Jump passes KeyCode.None as low, so only its positive side can
        /// fire.
        /// </summary>
        private static AnalogInput1DButtons Keys(GameObject owner, KeyCode low, KeyCode high, Utils.Phase phase)
        {
            var keys = owner.AddComponent<AnalogInput1DButtons>();
            keys.low = low;
            keys.high = high;
            keys.kind = phase;
            return keys;
        }

        /// <summary>
        /// Floor 100 wide, from x -30 to 70, with its top face at y 0, under every runner start,
        /// pickup and exit used here.
        /// </summary>
        private static void Ground() => Box("Ground", new Vector2(20, -0.5f), new Vector2(100, 1));

        /// <summary>
        /// Points are relative to the path object, as the path theory shows by moving the transform
        /// to x 10 and expecting every result shifted by 10.
        /// </summary>
        private static LevelPath Path(params Vector2[] points)
        {
            var path = new GameObject("Level path").AddComponent<LevelPath>();
            return Set(path, "points", new List<Vector2>(points));
        }

        /// <summary>
        /// Half-unit box centred at (x, 0.5), the height of a runner's centre, so a runner moving
        /// along the ground overlaps it once its centre is within 0.75 in x.
        /// </summary>
        private static T Pickup<T>(float x) where T : Component =>
            Box(typeof(T).Name, new Vector2(x, 0.5f), new Vector2(0.5f, 0.5f), true).AddComponent<T>();

        /// <summary>
        /// The tagged selection object lists the racers and the tagged pause menu exists beside it;
        /// the exit tests read that list and the time scale. The exit box spans x 3.5 to 4.5, so a
        /// runner from x 0 touches it once its centre reaches x 3.
        /// </summary>
        private static NextLevel Exit(params MainCharacter[] racers)
        {
            var selection = new GameObject("Selection") { tag = "SelectionManager" }.AddComponent<CharacterSelect>();
            foreach (MainCharacter racer in racers)
                selection.characterSelectionManager.characters.Add(racer.gameObject);
            new GameObject("Pause menu") { tag = "Pause" }.AddComponent<PauseMenuController>();
            return Box("Exit", new Vector2(4, 1), new Vector2(1, 2), true).AddComponent<NextLevel>();
        }

        /// <summary>
        /// Holds the key for one frame, then releases it and runs another frame, so an ON_PRESSED
        /// input sees exactly one edge and the key is up before the next tap.
        /// </summary>
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Simulation.Frame();
            Input.SetKey(key, false);
            Simulation.Frame();
        }

        /// <summary>
        /// Runner adds no Rigidbody2D itself; these read the body the character carries once the
        /// scene runs.
        /// </summary>
        private static float Vx(MainCharacter c) => c.GetComponent<Rigidbody2D>().velocity.x;
        private static float Vy(MainCharacter c) => c.GetComponent<Rigidbody2D>().velocity.y;

        [Fact]
        public void RunsAndJumpsOnce()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(1);
            // A full second of holding D settles velocity at the run speed of 5; the 4.8 to 5.1
            // window on x allows for the early frames.
            Assert.Equal(5, Vx(ann));
            Assert.InRange(ann.transform.position.x, 4.8f, 5.1f);

            Press(KeyCode.W);
            Assert.InRange(Vy(ann), 7, 8);
            Simulation.Frames(10);
            // A second tap ten frames into the jump must not relaunch: vertical speed has already
            // dropped below 6 from the 7 to 8 take-off.
            Press(KeyCode.W);
            Assert.True(Vy(ann) < 6);

            // Two seconds is long enough to land back at y near 0.5, after which a tap jumps
            // again.
            Simulation.Seconds(2);
            Assert.InRange(ann.transform.position.y, 0.45f, 0.55f);
            Press(KeyCode.W);
            Assert.InRange(Vy(ann), 7, 8);
        }

        [Fact]
        public void ScoreItemCollectedByPlayerBoxOnly()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            Score coin = Pickup<Score>(2);
            coin.scoreValue = 10;
            // The ghost is Player-tagged with a collider and a ScoreAgent but no MainCharacter,
            // held at (30, 5) with gravity off on top of its own coin. Its score staying 0 and
            // that coin staying active show that the tag and an overlap alone do not collect.
            var ghost = new GameObject("Ghost") { tag = "Player" };
            ghost.transform.position = new Vector2(30, 5);
            ghost.AddComponent<Rigidbody2D>().gravityScale = 0;
            ghost.AddComponent<CircleCollider2D>();
            var ghostScore = ghost.AddComponent<ScoreAgent>();
            Score other = Pickup<Score>(30);
            other.transform.position = new Vector2(30, 5);

            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(1);

            // Ann runs across the coin at x 2 within the second, gains its 10 points, and the coin
            // is deactivated.
            Assert.Equal(10, ann.GetComponent<ScoreAgent>().Score);
            Assert.False(coin.gameObject.activeSelf);
            Assert.Equal(0, ghostScore.Score);
            Assert.True(other.gameObject.activeSelf);
        }

        [Fact]
        public void DoubleJumpForDuration()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            // The bonus sits under Ann's start, so one frame lets her touch it before jumping;
            // while it lasts, a tap five frames into a jump launches again at 7 to 8.
            Pickup<DoubleJumpBonus>(0).duration = 2;
            Simulation.Frame();
            Press(KeyCode.W);
            Simulation.Frames(5);
            Press(KeyCode.W);
            Assert.InRange(Vy(ann), 7, 8);

            // After 3 s the 2 s bonus has run out, and the same double tap gives no second launch.
            Simulation.Seconds(3);
            Press(KeyCode.W);
            Simulation.Frames(5);
            Press(KeyCode.W);
            Assert.True(Vy(ann) < 7);
        }

        [Fact]
        public void SpeedBootsForDuration()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            var boots = Pickup<SpeedBootsBonus>(1);
            boots.bootSpeed = 8;
            // Boots at x 1 are touched once Ann's centre passes 0.25, well before 0.5 s, so speed
            // reads 8 then; at 1.5 s the 1 s duration is over, speed is back to 5 and the pickup
            // is inactive.
            boots.Duration = 1;
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(0.5f);
            Assert.Equal(8, Vx(ann));
            Simulation.Seconds(1);
            Assert.Equal(5, Vx(ann));
            Assert.False(boots.gameObject.activeSelf);
        }

        [Fact]
        public void SlowSpeedForDuration()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            var slow = Pickup<SlowSpeedBonus>(1);
            // Same timing as the boots: speed 2 at 0.5 s, back to 5 at 1.5 s.
            slow.SlowSpeed = 2;
            slow.Duration = 1;
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(0.5f);
            Assert.Equal(2, Vx(ann));
            Simulation.Seconds(1);
            Assert.Equal(5, Vx(ann));
            Assert.False(slow.gameObject.activeSelf);
        }

        [Fact]
        public void SleepStopsRunAndJumpForSleepTime()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            var sleep = Pickup<SleepBonus>(1);
            // Ann touches the pickup within the first 0.3 s and is already asleep when x is
            // sampled: the jump tap is ignored, she neither moves nor leaves the ground, and the
            // pickup is gone. By about 1.1 s the 1 s sleep has ended, so she runs at 5 and a tap
            // jumps again.
            sleep.SleepTime = 1;
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(0.3f);
            float x = ann.transform.position.x;
            Press(KeyCode.W);
            Simulation.Seconds(0.3f);
            Assert.Equal(0, Vx(ann));
            Assert.Equal(x, ann.transform.position.x);
            Assert.InRange(ann.transform.position.y, 0.45f, 0.55f);
            Assert.False(sleep.gameObject.activeSelf);

            Simulation.Seconds(0.5f);
            Assert.Equal(5, Vx(ann));
            Press(KeyCode.W);
            Assert.InRange(Vy(ann), 7, 8);
        }

        [Fact]
        public void FirstPlayerSwitchSwapsWithLeaderAfterDelay()
        {
            Ground();
            // Straight path along y 0.5 from x 0 to 40. Ann leads at x 10 and Bea stands on the
            // pickup at x 0. Nothing changes at 0.3 s; past the 0.5 s delay the two swap x
            // positions, and the pickup stays active.
            Path(new Vector2(0, 0.5f), new Vector2(40, 0.5f));
            MainCharacter ann = Runner("Ann", 10);
            MainCharacter bea = Runner("Bea", 0);
            var pickup = Pickup<FirstPlayerSwitchBonus>(0);
            pickup.Delay = 0.5f;
            Simulation.Seconds(0.3f);
            Assert.Equal(0, bea.transform.position.x);

            Simulation.Seconds(0.3f);
            Assert.Equal(10, bea.transform.position.x);
            Assert.Equal(0, ann.transform.position.x);
            Assert.True(pickup.gameObject.activeSelf);
        }

        [Fact]
        public void RanksByDistanceLeftAlongPath()
        {
            Ground();
            Path(new Vector2(0, 0.5f), new Vector2(30, 0.5f));
            // On a 30-long path, Bea at x 2 has 28 left and Ann at x 6 has 24 left, so Ann ranks
            // first; rank 2 is past the two agents and gives null.
            MainCharacter ann = Runner("Ann", 6);
            MainCharacter bea = Runner("Bea", 2, KeyCode.RightArrow);
            var beaAgent = bea.GetComponent<LevelPathAgent>();
            Assert.True(beaAgent.HasValue);
            Assert.Equal(28, beaAgent.Value);
            Assert.Same(ann, LevelPathAgentRank.AgentByRank(0).GetComponent<MainCharacter>());
            Assert.Same(bea, LevelPathAgentRank.AgentByRank(1).GetComponent<MainCharacter>());
            Assert.Null(LevelPathAgentRank.AgentByRank(2));

            // Only Bea's arrow key is held: 1.5 s at speed 5 covers about 7.5, leaving about 20.5,
            // ahead of Ann's 24.
            Input.SetKey(KeyCode.RightArrow, true);
            Simulation.Seconds(1.5f);
            Assert.InRange(beaAgent.Value, 20.4f, 20.6f);
            Assert.Same(bea, LevelPathAgentRank.AgentByRank(0).GetComponent<MainCharacter>());
        }

        [Fact]
        public void FollowerMovesWithLeaderAndOffset()
        {
            Ground();
            Path(new Vector2(0, 0.5f), new Vector2(30, 0.5f));
            MainCharacter ann = Runner("Ann", 2);
            // The follower is built inactive, so its Awake and OnEnable wait until the private
            // offset is set. On activation it stands at (0, 3.5, 0), the path height 0.5 plus the
            // offset 3.
            var offset = new GameObject("Offset").AddComponent<AnalogInput3DConstant>();
            offset.SetValue(new Vector3(0, 3, 0));
            var follower = new GameObject("Camera target");
            follower.SetActive(false);
            Set(follower.AddComponent<FollowWinningAgent>(), "pathOffset", offset);
            follower.SetActive(true);
            Assert.Equal(new Vector3(0, 3.5f, 0), follower.transform.position);

            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(1);
            float x = ann.transform.position.x;
            // After a second of running it trails Ann by at most 0.11 in x and keeps y 3.5.
            Assert.InRange(follower.transform.position.x, x - 0.11f, x);
            Assert.Equal(3.5f, follower.transform.position.y);
        }

        [Fact]
        public void HookHangsPullsAndLetsGo()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            var hook = ann.GetComponent<HookThrow>();
            hook.throwSpeed = 12;
            // The ledge spans x 1 to 5 with its underside at y 4.5. Aiming (3, 4) from Ann at (0,
            // 0.5) rises 4 while moving 3, so the line meets it at (3, 4.5), 5 away.
            Box("Ledge", new Vector2(3, 5), new Vector2(4, 1)).layer = 8;
            var aim = (AnalogInput2DConstant)hook.directionInput;
            aim.SetValue(new Vector2(3, 4));
            aim.SetHasValue(true);
            Simulation.Seconds(1);

            Assert.True(hook.isHanging);
            var hit = new Vector3(3, 4.5f, -8.28f);
            Assert.True(Vector3.Distance(hit, hook.hookRenderer.GetPosition(1)) < 0.001f);
            // Ann started 5 from the anchor; after the second she is expected between 3.7 and 3.76
            // from it, with z ignored by the 2D distance.
            Assert.InRange(Vector2.Distance(ann.transform.position, hit), 3.7f, 3.76f);

            // With no move input, the swing carries the character under the anchor and past it.
            float farthest = 0;
            for (int i = 0; i < 75; i++)
            {
                Simulation.Frame();
                farthest = Mathf.Max(farthest, ann.transform.position.x);
            }
            Assert.True(farthest > 3.5f);

            // Clearing the aim's flag ends the throw, and she drops back to the ground.
            aim.SetHasValue(false);
            Simulation.Seconds(1);
            Assert.False(hook.Thrown);
            Assert.InRange(ann.transform.position.y, 0.45f, 0.55f);
        }

        [Fact]
        public void ExitStopsArrivalsThenLoadsNextScene()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            // Bea starts 3 behind Ann on her own key, so Ann reaches the exit at x 3 after about
            // 0.6 s and Bea about 0.6 s later.
            MainCharacter bea = Runner("Bea", -3, KeyCode.RightArrow);
            NextLevel exit = Exit(ann, bea);
            Input.SetKey(KeyCode.D, true);
            Input.SetKey(KeyCode.RightArrow, true);

            Simulation.Seconds(1);
            // Ann's arrival disables her with zero velocity and counts 1; she stays put while the
            // loop waits for Bea, whose arrival makes 2.
            Assert.False(ann.enabled);
            Assert.Equal(Vector2.zero, ann.GetComponent<Rigidbody2D>().velocity);
            float x = ann.transform.position.x;
            Assert.Equal(1, exit.currentactivePlayer);
            while (bea.enabled)
                Simulation.Frame();
            Assert.Equal(x, ann.transform.position.x);
            Assert.Equal(2, exit.currentactivePlayer);

            // The next scene loads between 1.9 and 2.1 s after Bea's arrival and holds no
            // MainCharacter.
            Simulation.Seconds(1.9f);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Simulation.Seconds(0.2f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.Null(Object.FindObjectOfType<MainCharacter>());
        }

        [Fact]
        public void Jump_OnePressIsOneJumpOverSeveralSteps()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            Pickup<DoubleJumpBonus>(0).duration = 5;
            // A longer frame time; the test expects the first tap to count as a single jump,
            // leaving the 5 s double jump for the second tap to relaunch above 6.
            Simulation.FrameTime = 0.06f;
            Simulation.Frame();
            Press(KeyCode.W);
            Simulation.Frames(3);
            Press(KeyCode.W);
            Assert.True(Vy(ann) > 6);
        }

        [Fact]
        public void Jump_WallContactGivesNoJumpBackWhileRisingOrFalling()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            // The wall spans x 1 to 2 up to y 10, so running right stops Ann at x 0.5 against it.
            // A tap while rising gives no extra push, leaving vy between 0.1 and 7; later, above y
            // 2 and falling, a tap leaves vy negative.
            Box("Wall", new Vector2(1.5f, 5), new Vector2(1, 10));
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(0.5f);
            Press(KeyCode.W);
            Simulation.Frames(5);
            Press(KeyCode.W);
            Assert.InRange(Vy(ann), 0.1f, 7);

            Simulation.Seconds(0.8f);
            Assert.True(ann.transform.position.y > 2);
            Press(KeyCode.W);
            Assert.True(Vy(ann) < 0);
        }

        [Fact]
        public void Bonus_NewPickupCancelsRunningBonus()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            var boots = Pickup<SpeedBootsBonus>(1);
            boots.bootSpeed = 8;
            boots.Duration = 1;
            // Boots at x 1 are taken first, then the slow pickup at x 3 at boot speed. At 1.5 s
            // the boots' 1 s would have ended but the 2 s slow has not, and speed is expected to
            // be 2.
            var slow = Pickup<SlowSpeedBonus>(3);
            slow.SlowSpeed = 2;
            slow.Duration = 2;
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(1.5f);
            Assert.Equal(2, Vx(ann));
        }

        [Fact]
        public void Bonus_FirstPlayerSwitchByLeaderKeepsPlaces()
        {
            Ground();
            Path(new Vector2(0, 0.5f), new Vector2(40, 0.5f));
            MainCharacter ann = Runner("Ann", 10);
            MainCharacter bea = Runner("Bea", 0);
            // The pickup lies under Ann, the leader at x 10, so after the delay neither runner has
            // moved.
            Pickup<FirstPlayerSwitchBonus>(10).Delay = 0.5f;
            Simulation.Seconds(0.6f);
            Assert.Equal(10, ann.transform.position.x);
            Assert.Equal(0, bea.transform.position.x);
        }

        [Theory]
        [InlineData(1, 1, 1, 0, 6)]
        [InlineData(3, 2, 4, 2, 1)]
        [InlineData(3, 1, 3, 0, 4)]
        [InlineData(-2, 0, 0, 0, 7)]
        [InlineData(6, 5, 4, 3, 0)]
        public void Path_NearestSegmentOrEndPointAndDistanceLeft(float x, float y, float cx, float cy, float left)
        {
            // The path (0,0), (4,0), (4,3) is 7 long and is shifted to x 10. For (1,1) the nearest
            // point is (1,0), leaving 3 + 3 = 6. For (3,2) it is (4,2) on the second leg, leaving
            // 1. For (3,1) both legs are 1 away, and the first leg's (3,0) wins, leaving 4. (-2,0)
            // clamps to the start with 7 left, and (6,5) clamps to the end with 0 left.
            LevelPath path = Path(new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 3));
            path.transform.position = new Vector2(10, 0);
            var from = new Vector3(x + 10, y, 0);
            Assert.Equal(new Vector3(cx + 10, cy, 0), path.GetClosestPoint(from));
            Assert.Equal(left, path.DistanceToFinish(from), 4);
        }

        [Fact]
        public void Path_SinglePointIsClosestAndFinish()
        {
            // A one-point path returns that point for any query and has no distance left, and its
            // start equals its end.
            LevelPath path = Path(new Vector2(2, 3));
            Assert.Equal(new Vector3(2, 3, 0), path.GetClosestPoint(new Vector3(7, 7, 0)));
            Assert.Equal(0, path.DistanceToFinish(new Vector3(7, 7, 0)));
            Assert.Equal(path.Start, path.End);
        }

        [Fact]
        public void Follower_NeverMovesBackButTakesNewOffset()
        {
            Ground();
            Path(new Vector2(0, 0.5f), new Vector2(30, 0.5f));
            Runner("Ann", 2);
            var offset = new GameObject("Offset").AddComponent<AnalogInput3DConstant>();
            var follower = new GameObject("Camera target").AddComponent<FollowWinningAgent>();
            Set(follower, "pathOffset", offset);
            Input.SetKey(KeyCode.D, true);
            // After running right and then back left for a second, the follower keeps the x it had
            // when Ann stopped. A new offset (0, 1, 0) still moves it to y 1.5 on the next frame.
            Simulation.Seconds(1);
            Input.SetKey(KeyCode.D, false);
            Simulation.Frame();
            float x = follower.transform.position.x;
            Input.SetKey(KeyCode.A, true);
            Simulation.Seconds(1);
            offset.SetValue(new Vector3(0, 1, 0));
            Simulation.Frame();
            Assert.Equal(new Vector3(x, 1.5f, 0), follower.transform.position);
        }

        [Theory]
        [InlineData(2, 8, false)]
        [InlineData(3, 9, false)]
        [InlineData(20, 8, true)]
        public void Hook_TooCloseInterruptLayerOrMaxLengthEndsThrow(float y, int layer, bool pastMax)
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            // A block over Ann at height y on the given layer, with the aim straight up. At y 2 on
            // layer 8 its underside at 1.5 is half a unit above Ann's top. At y 3 it is on layer
            // 9, which matches the interrupt mask. At y 20 on layer 8 it is out of reach.
            Box("Block", new Vector2(0, y), new Vector2(4, 1)).layer = layer;
            var hook = ann.GetComponent<HookThrow>();
            hook.throwSpeed = 12;
            hook.interruptMask = 1 << 9;
            var aim = (AnalogInput2DConstant)hook.directionInput;
            aim.SetValue(Vector2.up);
            aim.SetHasValue(true);
            int auto = 0, max = 0, hangs = 0;
            // Each listener clears the aim, so every case is expected to end the throw with no
            // hang and the hook time cycle back at 0.
            hook.onAutoInterrupt.AddListener(() => { auto++; aim.SetHasValue(false); });
            hook.onMaxLengthReached.AddListener(() => { max++; aim.SetHasValue(false); });
            hook.onHang.AddListener(() => hangs++);
            Simulation.Seconds(2);
            // Comparing the three counts as one tuple shows all of them in a failure message.
            Assert.Equal((pastMax ? 0 : 1, pastMax ? 1 : 0, 0), (auto, max, hangs));
            Assert.False(hook.Thrown);
            Assert.Equal(0, ann.CurrentHookTimeCycle);
        }

        [Fact]
        public void Exit_SameCharacterArrivingTwiceCountsOnce()
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            NextLevel exit = Exit(ann, Runner("Bea", -10, KeyCode.RightArrow));
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(1);
            // After her arrival Ann is moved out for a frame and back in; the count stays 1. Bea's
            // arrow key is never pressed, so she never arrives and no scene loads.
            ann.transform.position = new Vector2(-5, 0.5f);
            Simulation.Frame();
            ann.transform.position = new Vector2(4, 0.5f);
            Simulation.Seconds(3);
            Assert.Equal(1, exit.currentactivePlayer);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Exit_WaitsOnlyForAliveCharacters(bool destroyed)
        {
            Ground();
            MainCharacter ann = Runner("Ann", 0);
            MainCharacter bea = Runner("Bea", -10);
            Exit(ann, bea);
            // Bea is either destroyed or deactivated before play; in both cases Ann's arrival
            // alone loads scene 1 within 3 s.
            if (destroyed)
                Object.Destroy(bea.gameObject);
            else
                bea.gameObject.SetActive(false);
            Input.SetKey(KeyCode.D, true);
            Simulation.Seconds(3);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }

        [Fact]
        public void Exit_NoneAliveRestartsUnpausedFromSceneZero()
        {
            SceneManager.LoadScene(2);
            // LoadScene finishes on the next frame, so objects are created in scene 2 only after
            // it.
            Simulation.Frame();
            MainCharacter ann = Runner("Ann", 0);
            Exit(ann);
            var selection = Object.FindObjectOfType<CharacterSelect>();
            // The game starts paused; deactivating the only racer is expected to return to scene 0
            // at time scale 1, with the selection list empty and no exit left.
            Time.timeScale = 0;
            ann.gameObject.SetActive(false);
            Simulation.Frame();
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(selection.characterSelectionManager.characters);
            Assert.Null(Object.FindObjectOfType<NextLevel>());
        }
    }
}
