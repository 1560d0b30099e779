/*
 * Checks the input component library one piece at a time: constant, key, mouse-axis, mouse-click
 * and trigger inputs, physics and terrain readers, and the combinators that sum, invert, raise,
 * project, group or rotate them. It also covers components that push input values onto rigidbodies
 * and transforms, and wrappers that find a component on an owner object. Private fields are filled
 * through Set, which returns the component so calls can nest, and C1, C2 and C3 build constants
 * with an explicit has-value flag. Most asserts read Value and HasValue right after changing
 * simulated Input; phase tests advance one frame to move from press to hold.
 */
using Telrolin.General;
using Telrolin.General.Input;
using Telrolin.General.SettingsFromInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Phase = Telrolin.General.Input.Utils.Phase;
using Strategy = Telrolin.General.Input.AnalogInput1DGroup.Strategy;

namespace Game.Tests
{
    public class InputTests : SceneTest
    {
        /// <summary>
        /// The value and the has-value flag are set separately; with has false, the constant still
        /// returns its stored value.
        /// </summary>
        private static AnalogInput1DConstant C1(GameObject o, float value, bool has = true) =>
            Set(Set(o.AddComponent<AnalogInput1DConstant>(), "value", value), "hasValue", has);

        private static AnalogInput2DConstant C2(GameObject o, Vector2 value, bool has = true) =>
            Set(Set(o.AddComponent<AnalogInput2DConstant>(), "value", value), "hasValue", has);

        private static AnalogInput3DConstant C3(GameObject o, Vector3 value, bool has = true) =>
            Set(Set(o.AddComponent<AnalogInput3DConstant>(), "value", value), "hasValue", has);

        /// <summary>
        /// A is the negative key and D the positive; two of these on one object in a test read the
        /// same keys.
        /// </summary>
        private static AnalogInput1DButtons Keys(GameObject o, Phase kind, float scale = 1f)
        {
            var keys = o.AddComponent<AnalogInput1DButtons>();
            keys.low = KeyCode.A;
            keys.high = KeyCode.D;
            keys.kind = kind;
            keys.scale = scale;
            return keys;
        }

        /// <summary>
        /// Compares each component to three decimals, allowing float error from rotations and
        /// physics steps.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        [Fact]
        public void AttachedComponentLooksUpItsOwnersComponentLazily()
        {
            var car = new GameObject("car");
            // The wrappers exist before the owner has the components, and the first read is null.
            // The later conversions still return the components added afterwards, so that null
            // does not stick.
            var body = new AttachedRigidbody { Owner = car };
            var collider = new AttachedCollider2D { Owner = car };
            Assert.Null(body.Component);

            Rigidbody added = car.AddComponent<Rigidbody>();
            BoxCollider2D box = car.AddComponent<BoxCollider2D>();
            Rigidbody asBody = body;
            Collider2D asCollider = collider;
            Assert.Same(added, asBody);
            Assert.Same(box, asCollider);
        }

        [Fact]
        public void AxisScaledAndClamped_ButtonsInChosenPhases()
        {
            // Screen height 1000 feeds the screen-scaled axis; finally puts it back to 1080 even
            // if an assert fails.
            Screen.SetResolution(1920, 1000, false);
            try
            {
                var o = new GameObject("input");
                var axis = o.AddComponent<AnalogInput1DAxis>();
                var held = Keys(o, Phase.ON_HOLD, 2f);
                var edges = Keys(o, Phase.ON_PRESSED | Phase.ON_RELEASED, 2f);
                Simulation.Frame();

                // 2 / 1000 px * (1 / 0.02 s)
                Input.SetAxis("Mouse X", 2f);
                Assert.Equal(0.1f, axis.Value, 5);
                Input.SetAxis("Mouse X", 30f);
                // 30 / 1000 / 0.02 would be 1.5 and is clamped to 1; -30 is clamped to -1.
                Assert.Equal(1f, axis.Value);
                Input.SetAxis("Mouse X", -30f);
                Assert.Equal(-1f, axis.Value);
                axis.scaling = AnalogInput1DAxis.Scaling.DELTA_TIME;
                axis.scaleWithScreen = false;
                axis.scale = 2f;
                Input.SetAxis("Mouse X", 20f);
                // Delta-time scaling multiplies instead: 20 × 2 × 0.02 = 0.8, with no screen term.
                Assert.Equal(0.8f, axis.Value, 5);

                // While A is down, the held input reads -2. The press/release input reads -2 in
                // the frame A goes down and in the frame it comes up, and 0 while A stays held.
                Input.SetKey(KeyCode.A, true);
                Assert.Equal(-2f, held.Value);
                Assert.Equal(-2f, edges.Value);
                Simulation.Frame();
                Assert.Equal(-2f, held.Value);
                Assert.Equal(0f, edges.Value);
                Input.SetKey(KeyCode.A, false);
                Assert.Equal(0f, held.Value);
                Assert.Equal(-2f, edges.Value);
                Simulation.Frame();
                // D alone gives the positive side, 2.
                Input.SetKey(KeyCode.D, true);
                Assert.Equal(2f, held.Value);
            }
            finally
            {
                Screen.SetResolution(1920, 1080, false);
            }
        }

        [Fact]
        public void ConstantsKeepTheirOwnFlag_IncrementalAddsEachFrameClamped()
        {
            var o = new GameObject("input");
            var one = C1(o, 3f, false);
            var two = C2(o, new Vector2(1, 2), false);
            var three = C3(o, Vector3.zero, true);
            Assert.Equal(3f, one.Value);
            Assert.False(one.HasValue);
            Assert.Equal(new Vector2(1, 2), two.Value);
            Assert.False(two.HasValue);
            Assert.True(three.HasValue);

            // Starting at 0.1, an increment of 5 per second adds 0.1 each 0.02 s frame. Three
            // frames give 0.4; three more would give 0.7, which is clamped to the 0.5 maximum.
            var incremental = o.AddComponent<AnalogInput1DIncremental>();
            Set(incremental, "value", 0.1f);
            Set(incremental, "maxValue", 0.5f);
            Set(incremental, "increment", C1(o, 5f));
            Simulation.Frames(3);
            Assert.Equal(0.4f, incremental.Value, 4);
            Simulation.Frames(3);
            Assert.Equal(0.5f, incremental.Value);
        }

        [Fact]
        public void GroupInversePowProjectionsAndCameraRotation()
        {
            var o = new GameObject("input");
            var group = o.AddComponent<AnalogInput1DGroup>();
            // Sum: 2 + -5 = -3; inverse of 4 is 0.25; 3 squared is 9. The projections are plain
            // dot products with an axis that is not normalised: (3,4)·(0,2) = 8 and
            // (1,2,3)·(0,0,2) = 6.
            group.group = new AnalogInput1D[] { C1(o, 2f), C1(o, -5f) };
            group.strategy = Strategy.USE_SUM;
            var inverse = Set(o.AddComponent<AnalogInput1DInverse>(), "inputToInverse", C1(o, 4f));
            var pow = Set(Set(o.AddComponent<AnalogInput1DPow>(), "inputToInverse", C1(o, 3f)), "power", 2f);
            var flat = o.AddComponent<AnalogInput1DFrom2DProjection>();
            flat.vectorInput = C2(o, new Vector2(3, 4));
            flat.projectionAxis = new Vector2(0, 2);
            var deep = o.AddComponent<AnalogInput1DFrom3DProjection>();
            deep.vectorInput = C3(o, new Vector3(1, 2, 3));
            deep.projectionAxis = new Vector3(0, 0, 2);

            var camera = new GameObject("camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            // Reading (1, 2) as x and z, a 90° yaw of the main camera turns it into x 2, z -1.
            camera.transform.eulerAngles = new Vector3(0, 90, 0);
            var rotated = Set(o.AddComponent<AnalogInput2DCameraRotation>(), "baseInput", C2(o, new Vector2(1, 2)));
            Simulation.Frame();

            Assert.Equal(-3f, group.Value);
            Assert.Equal(0.25f, inverse.Value);
            Assert.Equal(9f, pow.Value, 4);
            Assert.Equal(8f, flat.Value);
            Assert.Equal(6f, deep.Value);
            Near(new Vector2(2, -1), rotated.Value);
        }

        [Fact]
        public void BodyMassSpeedAndTerrainLayerUnderIt()
        {
            // A 16×16 alphamap covers the 10×10 terrain. Columns 0–7 (x below 5) are all grass;
            // columns 8–15 are 0.25 grass and 0.75 mud. The car at x 7.5, z 2.5 is over the mud
            // half.
            TerrainLayer grass = new TerrainLayer(), mud = new TerrainLayer();
            var data = new TerrainData { alphamapResolution = 16, size = new Vector3(10, 1, 10) };
            data.terrainLayers = new[] { grass, mud };
            var map = new float[16, 16, 2];
            for (int y = 0; y < 16; y++)
                for (int x = 0; x < 16; x++)
                {
                    map[y, x, 0] = x < 8 ? 1f : 0.25f;
                    map[y, x, 1] = x < 8 ? 0f : 0.75f;
                }
            data.SetAlphamaps(0, 0, map);
            var ground = new GameObject("terrain");
            ground.AddComponent<Terrain>().terrainData = data;
            var top = ground.AddComponent<BoxCollider>();
            top.size = new Vector3(10, 1, 10);
            // The collider's top face is at y 0, so the car's unit box, centred at 2, falls 1.5
            // before touching it.
            top.center = new Vector3(5, -0.5f, 5);

            var car = new GameObject("car");
            car.transform.position = new Vector3(7.5f, 2f, 2.5f);
            car.AddComponent<BoxCollider>();
            car.AddComponent<Rigidbody>().mass = 3f;
            var mass = Set(car.AddComponent<AnalogInput1DFromRigidbodyMass>(), "valueMultiplier", 2f);
            var speed = car.AddComponent<AnalogInput1DFromRigidbodyVelocity>();
            var contact = car.AddComponent<AnalogInput1DTerrainLayerContact>();
            Set(contact, "observer", car.AddComponent<TerrainLayerContactObserver>());
            Set(contact, "layer", mud);

            Simulation.Frames(10);
            // Mass 3 times the multiplier 2 gives 6. After ten 0.02 s frames the car is falling at
            // 9.81 × 0.2 = 1.962 and has dropped only about 0.2, so it touches no mud yet. After
            // another second it rests, at speed 0 on the 0.75 mud weight.
            Assert.Equal(6f, mass.Value);
            Assert.Equal(1.962f, speed.Value, 3);
            Assert.Equal(0f, contact.Value);
            Simulation.Seconds(1);
            Assert.Equal(0f, speed.Value, 3);
            Assert.Equal(0.75f, contact.Value, 4);
        }

        [Fact]
        public void MouseClickInChosenPhases_BlockedOverUI()
        {
            new GameObject("events").AddComponent<EventSystem>();
            var label = new GameObject("label").AddComponent<Text>();
            // The label's rect covers 80 to 120 in both axes: (500, 500) misses it and (110, 90)
            // falls inside.
            label.rectTransform.position = new Vector3(100, 100, 0);
            label.rectTransform.sizeDelta = new Vector2(40, 40);
            var click = new GameObject("input").AddComponent<BooleanInputMouseClick>();
            click.kind = Phase.ON_PRESSED | Phase.ON_RELEASED;
            Set(click, "blockOnUI", true);

            Input.SetMousePosition(new Vector3(500, 500, 0));
            Input.SetMouseButton(0, true);
            // With press and release phases, the click is true in the frame the button goes down
            // and false while it stays down; after release it reports a value.
            Assert.True(click.Value);
            Simulation.Frame();
            Assert.False(click.Value);
            Input.SetMouseButton(0, false);
            Assert.True(click.HasValue);
            Simulation.Frame();

            Input.SetMousePosition(new Vector3(110, 90, 0));
            Input.SetMouseButton(0, true);
            // Over the label the click is blocked; turning blockOnUI off lets the same press
            // through.
            Assert.False(click.Value);
            Set(click, "blockOnUI", false);
            Assert.True(click.Value);
        }

        [Fact]
        public void TriggerEnterTurnsOnAfterDelayForSpeedTimedWhile()
        {
            // The gate spans x 1.5 to 2.5 and the ball's right edge starts at 0.55, so at 5 per
            // second it touches after (1.5 - 0.55) / 5 = 0.19 s. Speed 5 in the 0 to 10 range maps
            // to 0.5 in the 0 to 1 duration range.
            var gate = Box("gate", new Vector2(2, 0), Vector2.one, true);
            var input = gate.AddComponent<BooleanInputOnTriggerEnter>();
            input.speedRange = new FloatRange(0, 10);
            input.durationRange = new FloatRange(0, 1);
            input.delayRange = new FloatRange(0.1f, 0.1f);
            var ball = Box("ball", new Vector2(0.05f, 0), Vector2.one);
            var body = ball.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            body.velocity = new Vector2(5, 0);

            // enters at 0.2 s at speed 5: on from 0.3 s till 0.2 + 0.1 + 0.5 + 0.02 s
            Simulation.Frames(14);
            // 14 frames is 0.28 s, still inside the 0.1 s delay; at 0.32 s it is on; at 0.8 s it
            // is still on; at 0.86 s it is off again.
            Assert.False(input.Value);
            Simulation.Frames(2);
            Assert.True(input.Value);
            Simulation.Frames(24);
            Assert.True(input.Value);
            Simulation.Frames(3);
            Assert.False(input.Value);
        }

        [Fact]
        public void RigidbodyAndTransformSetFromInputs()
        {
            var car = new GameObject("car");
            var body = car.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.drag = 5f;
            // The inputs replace the starting drag 5 with 0 and set mass 2, so force 2 accelerates
            // at 1 per second, giving vx 1 after 1 s.
            Set(car.AddComponent<RigidbodyForceFromInput>(), "input", C3(car, new Vector3(2, 0, 0)));
            Set(car.AddComponent<RigidbodyMassFromInput>(), "input", C1(car, 2f));
            Set(car.AddComponent<RigidbodyDragFromInput>(), "input", C1(car, 0f));
            Set(car.AddComponent<RigidbodyAngularDragFromInput>(), "input", C1(car, 0.3f));

            var parent = new GameObject("parent");
            parent.transform.position = new Vector3(10, 0, 0);
            // The parent sits at x 10 with half scale, yet the flag ends at world (1, 2, 3) with
            // local scale 4. The position input is in world space, and a scale input of 2 under a
            // 0.5 parent needs local 4.
            parent.transform.localScale = Vector3.one * 0.5f;
            var flag = new GameObject("flag");
            flag.transform.SetParent(parent.transform);
            Set(flag.AddComponent<TransformPositionFromInput>(), "input", C3(flag, new Vector3(1, 2, 3)));
            Set(flag.AddComponent<TransformRotationFromInput>(), "input", C3(flag, new Vector3(0, 90, 0)));
            Set(flag.AddComponent<TransformScaleFromInput>(), "input", C3(flag, new Vector3(2, 2, 2)));

            Simulation.Seconds(1);
            Assert.Equal(2f, body.mass);
            Assert.Equal(0f, body.drag);
            Assert.Equal(0.3f, body.angularDrag);
            Assert.Equal(1f, body.velocity.x, 3);
            Near(new Vector3(1, 2, 3), flag.transform.position);
            Assert.Equal(90f, flag.transform.eulerAngles.y, 2);
            Near(new Vector3(4, 4, 4), flag.transform.localScale);
        }

        // Members: 7 without a value, 2, 6; the multiplier input has no value but still applies.
        [Theory]
        [InlineData(Strategy.USE_FIRST, true, 0f, 2f)]
        [InlineData(Strategy.USE_FIRST, false, 0f, 2f)]
        [InlineData(Strategy.USE_SUM, false, 0f, 15f)]
        [InlineData(Strategy.USE_PRODUCT, true, 0f, 12f)]
        [InlineData(Strategy.USE_MIN, true, 0f, 2f)]
        [InlineData(Strategy.USE_MAX, false, 0f, 7f)]
        [InlineData(Strategy.USE_AVERAGE, true, 0f, 4f)]
        [InlineData(Strategy.USE_AVERAGE, false, 3f, 15f)]
        public void Group_StrategiesOverIgnoredValues(Strategy strategy, bool ignoreNone, float multiplier, float expected)
        {
            var o = new GameObject("input");
            var group = o.AddComponent<AnalogInput1DGroup>();
            group.group = new AnalogInput1D[] { C1(o, 7f, false), C1(o, 2f), C1(o, 6f) };
            group.strategy = strategy;
            group.ignoreNoneValues = ignoreNone;
            if (multiplier != 0f)
                group.valueMultiplier = C1(o, multiplier, false);
            // With the value-less 7 ignored, product is 2 × 6 = 12, min is 2 and average is 4.
            // Counting it, sum is 15 and max is 7. First gives 2 in both modes. Counted average 5
            // times multiplier 3 gives 15.
            Assert.Equal(expected, group.Value, 4);
        }

        [Fact]
        public void Group_WithNoMemberValue_HasValueOnlyWhenCountingAll()
        {
            var o = new GameObject("input");
            var group = o.AddComponent<AnalogInput1DGroup>();
            group.group = new AnalogInput1D[] { C1(o, 7f, false), C1(o, 2f, false) };
            // By default, members without values are ignored, so the group has no value and reads
            // 0, and average also reads 0. Counting all members gives it a value.
            Assert.False(group.HasValue);
            Assert.Equal(0f, group.Value);
            group.strategy = Strategy.USE_AVERAGE;
            Assert.Equal(0f, group.Value);
            group.ignoreNoneValues = false;
            Assert.True(group.HasValue);
        }

        [Fact]
        public void Axis_SwitchedOffByEnablerOrActive()
        {
            var o = new GameObject("input");
            var mouse = o.AddComponent<BooleanInputMouseClick>();
            mouse.kind = Phase.ON_HOLD;
            var axis = o.AddComponent<AnalogInput1DAxis>();
            axis.enabler = mouse;
            axis.scaling = AnalogInput1DAxis.Scaling.NONE;
            axis.scaleWithScreen = false;
            Input.SetAxis("Mouse X", 0.5f);

            // The mouse-hold enabler gates the axis: with no button there is no value, and with
            // the button down the raw 0.5 passes unscaled. Clearing active gives 0 and no value
            // even with the button still held.
            Assert.False(axis.HasValue);
            Input.SetMouseButton(0, true);
            Assert.Equal(0.5f, axis.Value);
            axis.active = false;
            Assert.Equal(0f, axis.Value);
            Assert.False(axis.HasValue);
        }

        [Fact]
        public void Buttons_BothKeysCancel()
        {
            var keys = Keys(new GameObject("input"), Phase.ON_HOLD, 2f);
            Input.SetKey(KeyCode.A, true);
            Input.SetKey(KeyCode.D, true);
            // Both keys held cancel to 0 and report no value.
            Assert.Equal(0f, keys.Value);
            Assert.False(keys.HasValue);
        }

        [Fact]
        public void Projection2D_PassesItsSourcesHasValue()
        {
            var o = new GameObject("input");
            var projection = o.AddComponent<AnalogInput1DFrom2DProjection>();
            // With no source there is no value. The default axis picks x: (0, 5) gives 0 but has a
            // value, and (3, 0) gives 3 while following the source's cleared flag.
            Assert.False(projection.HasValue);
            var source = C2(o, new Vector2(0, 5));
            projection.vectorInput = source;
            Assert.Equal(0f, projection.Value);
            Assert.True(projection.HasValue);
            source.SetValue(new Vector2(3, 0));
            source.SetHasValue(false);
            Assert.Equal(3f, projection.Value);
            Assert.False(projection.HasValue);
        }

        [Fact]
        public void AttachedComponent_LooksUpAgainOnOwnerChange()
        {
            GameObject first = new GameObject("first"), second = new GameObject("second");
            Animator firstAnimator = first.AddComponent<Animator>(), secondAnimator = second.AddComponent<Animator>();
            var attached = new AttachedAnimator { Owner = first };
            // Setting OptionalOwner keeps the animator already found; only assigning Owner makes
            // it look up the second object's animator.
            Assert.Same(firstAnimator, attached.Component);
            attached.OptionalOwner = second;
            Assert.Same(firstAnimator, attached.Component);
            attached.Owner = second;
            Assert.Same(secondAnimator, attached.Component);
        }
    }
}
