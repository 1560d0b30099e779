/*
 * Drives the level-flow and trigger components through scenes stepped by Simulation and checks
 * what they pass on. The flow tests fire start, level, stage and stop through a
 * LevelFlowController subclass and read the order of listener calls from a shared log. They build
 * LevelFlowEvents' non-public override types by reflection. The trigger tests put Probe, which
 * records each Act, on colliders, move bodies through them and compare the recorded states. Gate
 * counts how often a custom filter is consulted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Telrolin.General.LevelFlow;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Trigger = Telrolin.General.Trigger.Trigger;
using Kind = Telrolin.General.Trigger.Trigger.EventFilter;

namespace Game.Tests
{
    public class FlowAndTriggerTests : SceneTest
    {
        /// <summary>
        /// Exposes the protected Inform calls. Every level is reported with a total of 3 and every
        /// stage with a total of 4, as the logger output in the first test shows.
        /// </summary>
        private class Flow : LevelFlowController
        {
            public override void InitItem() { }
            public override void ResetItem() { }
            public void Go() => InformStarted();
            public void End() => InformStopped();
            public void Level(int index) => InformLevel(index, 3);
            public void Stage(int index) => InformStage(index, 4);
        }

        /// <summary>
        /// Records every TriggerInfo handed to Act. States joins their state names, for example
        /// "ENTER STAY EXIT".
        /// </summary>
        private class Probe : Trigger
        {
            [NonSerialized] public List<TriggerInfo> acts = new List<TriggerInfo>();
            protected override void Act(TriggerInfo info) => acts.Add(info);
            public string States => string.Join(" ", acts.Select(a => a.state));
        }

        private class Gate : Trigger.ContactFilter
        {
            public bool pass = true;
            [NonSerialized] public int asked;
            /// <summary>
            /// The count rises on every call even when pass is false, because the pre-increment
            /// always yields a positive number. So asked shows whether the filter was reached at
            /// all.
            /// </summary>
            public override bool Filter(Trigger.TriggerInfo info) => ++asked > 0 && pass;
        }

        /// <summary>
        /// xUnit builds a new instance for each test case, so the log starts empty in every case.
        /// </summary>
        private readonly List<string> log = new List<string>();

        private static object New(string name, params object[] fields)
        {
            // The override types are non-public nested types of LevelFlowEvents, so they are
            // created through reflection. The fields must come as name, value pairs.
            object o = Activator.CreateInstance(typeof(LevelFlowEvents).GetNestedType(name, BindingFlags.NonPublic), true);
            for (int i = 0; i < fields.Length; i += 2)
                Set(o, (string)fields[i], fields[i + 1]);
            return o;
        }

        private static IList ListOf(string name, params object[] items)
        {
            // Builds a List of the nested type so that it can be assigned to LevelFlowEvents'
            // typed override fields.
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(LevelFlowEvents).GetNestedType(name, BindingFlags.NonPublic)));
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        private UnityEvent<int> Logged(string tag, UnityEvent<int> e = null)
        {
            // When no event is given, a fresh IntegerEvent is made. Either way, each invoke
            // appends the tag followed by the int, for example "lv1".
            e = e ?? (UnityEvent<int>)New("IntegerEvent");
            e.AddListener(i => log.Add(tag + i));
            return e;
        }

        /// <summary>
        /// Puts first the index, invokeDefault and overrideEvent fields that every override gets,
        /// so more can add baseStageOverride, stageOverrides or useDefaultForStages.
        /// </summary>
        private object Override(string kind, int index, bool invokeDefault, string tag, params object[] more) =>
            New(kind, new object[] { "index", index, "invokeDefault", invokeDefault, "overrideEvent", Logged(tag) }.Concat(more).ToArray());

        private LevelFlowEvents Events()
        {
            // The default listeners log L and S with the index, and "start" and "stop". Overrides
            // use other tags, so each log entry shows which event fired.
            var events = new GameObject("listener").AddComponent<LevelFlowEvents>();
            Logged("L", (UnityEvent<int>)Get(events, "onLevel"));
            Logged("S", (UnityEvent<int>)Get(events, "onStage"));
            ((UnityEvent)Get(events, "onStarted")).AddListener(() => log.Add("start"));
            ((UnityEvent)Get(events, "onStopped")).AddListener(() => log.Add("stop"));
            return events;
        }

        [Fact]
        public void ListenersGetFlowEventsWithLevelAndStageOverrides()
        {
            var flow = new GameObject("flow").AddComponent<Flow>();
            LevelFlowEvents events = Events();
            // Adds a stage override for index 2 without the default, and a level override for
            // index 1 without the default that carries a base stage event tagged b.
            Set(events, "stageOverrides", ListOf("EventOverride", Override("EventOverride", 2, false, "g")));
            Set(events, "levelOverrides", ListOf("LevelOverride", Override("LevelOverride", 1, false, "lv",
                "baseStageOverride", Logged("b"), "stageOverrides", ListOf("EventOverride"))));
            Set(events.gameObject.AddComponent<LevelFlowLogger>(), "log", true);
            // Console output is captured so the logger's lines can be checked. The finally block
            // restores it even if a call throws.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                flow.Go();
                flow.Level(0);
                flow.Stage(2);
                flow.Level(1);
                flow.Stage(1);
                flow.End();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Level 0 has no override, so the default L0 fires. Stage 2 is replaced by g2. Level 1
            // is replaced by lv1. Stage 1 inside level 1 matches no stage override, so the default
            // S1 fires and then the level's base event b1.
            Assert.Equal("start L0 g2 lv1 S1 b1 stop", string.Join(" ", log));
            string printed = output.ToString();
            Assert.Contains("Started: <flow", printed);
            // Level(1) reports id 1 of a total of 3, and Stage(2) reports id 2 of a total of 4.
            Assert.Contains("<id: 1; total: 3>", printed);
            Assert.Contains("Stage: <flow", printed);
            Assert.Contains("<id: 2; total: 4>", printed);
            Assert.Contains("Stopped: <flow", printed);
        }

        [Theory]
        [InlineData(true, "L0 S1 L1 S1")]
        [InlineData(false, "L0 L0 S1 S1 L1 S1")]
        public void LevelFlowEvents_RepeatsNeedAChangeWhenRequired(bool require, string expected)
        {
            var flow = new GameObject("flow").AddComponent<Flow>();
            Set(Events(), "requireChangeToInvoke", require);
            flow.Level(0);
            flow.Level(0);
            flow.Stage(1);
            flow.Stage(1);
            flow.Level(1);
            flow.Stage(1);
            // With the requirement, the repeated Level(0) and Stage(1) calls log once each, and
            // Stage(1) logs again after the switch to level 1. Without it, every call logs.
            Assert.Equal(expected, string.Join(" ", log));
        }

        [Theory]
        [InlineData(true, 2, true, true, "L1 lv1 S2 g2 b2 ls2")]
        [InlineData(false, 2, false, true, "lv1 ls2")]
        [InlineData(true, 3, true, false, "L1 lv1 b3")]
        public void LevelFlowEvents_LevelOverridesWrapStageOverridesInOrder(bool levelDefault, int stage, bool levelStageDefault, bool useDefaultForStages, string expected)
        {
            var flow = new GameObject("flow").AddComponent<Flow>();
            LevelFlowEvents events = Events();
            Set(events, "stageOverrides", ListOf("EventOverride", Override("EventOverride", 2, true, "g")));
            Set(events, "levelOverrides", ListOf("LevelOverride", Override("LevelOverride", 1, levelDefault, "lv",
                "useDefaultForStages", useDefaultForStages, "baseStageOverride", Logged("b"),
                "stageOverrides", ListOf("EventOverride", Override("EventOverride", 2, levelStageDefault, "ls")))));
            flow.Level(1);
            flow.Stage(stage);
            // First case: every default is kept, so level 1 gives L1 then lv1, and stage 2 gives
            // S2, g2, b2, ls2. Second case: no defaults, so only lv1 and the level's stage
            // override ls2 remain. Third case: stage 3 matches no override and useDefaultForStages
            // is off, so only the base b3 follows L1 and lv1.
            Assert.Equal(expected, string.Join(" ", log));
        }

        [Fact]
        public void ContactEventsOfTheChosenKindsReachAct()
        {
            // The zone acts only on 2D trigger enter and exit. The kinematic body starts at y 2
            // and moves down at 5 units per second, so within one second it passes through the
            // zone.
            var zone = Box("zone", Vector2.zero, Vector2.one, true).AddComponent<Probe>();
            zone.triggerSettings.events = Kind.ACT_ON_TRIGGER_ENTER_2D | Kind.ACT_ON_TRIGGER_EXIT_2D;
            var body = Box("body", new Vector2(0, 2), Vector2.one).AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.velocity = new Vector2(0, -5);

            var zone3 = new GameObject("zone3");
            zone3.AddComponent<BoxCollider>().isTrigger = true;
            var probe3 = zone3.AddComponent<Probe>();
            var body3 = new GameObject("body3");
            body3.transform.position = new Vector3(0, 2, 0);
            var collider3 = body3.AddComponent<BoxCollider>();
            var rigidbody3 = body3.AddComponent<Rigidbody>();
            rigidbody3.useGravity = false;
            rigidbody3.velocity = new Vector3(0, -5, 0);

            // The floor has no body and the crate above it is dynamic, so the crate falls under
            // gravity and their pair counts as a collision.
            var floor = Box("floor", new Vector2(5, 0), Vector2.one).AddComponent<Probe>();
            floor.triggerSettings.events = Kind.ACT_ON_COLLISION_ENTER_2D;
            GameObject crate = Box("crate", new Vector2(5, 1.2f), Vector2.one);
            crate.AddComponent<Rigidbody2D>();

            var emitter = new GameObject("emitter");
            emitter.AddComponent<ParticleSystem>().Emit(new Vector3(8, 0, 0), new Vector3(50, 0, 0));
            var shot = emitter.AddComponent<Probe>();
            GameObject wall = Box("wall", new Vector2(10, 0), Vector2.one);

            // One second lets the body pass the zone, the crate land on the floor, and the
            // particle at x 8, moving at 50 units per second, reach the wall at x 10.
            Simulation.Seconds(1);
            Assert.Equal("ENTER EXIT", zone.States);
            Assert.Equal(body.GetComponent<BoxCollider2D>(), zone.acts[0].trigger2D);
            // The 3D trigger's probe keeps its default kinds, which here include stay, and the 3D
            // body without gravity passes through.
            Assert.Matches("^ENTER( STAY)+ EXIT$", probe3.States);
            Assert.All(probe3.acts, a => Assert.Equal(collider3, a.trigger3D));
            // Only collision enter is chosen, so the crate resting on the floor adds no STAY.
            Assert.Equal("ENTER", floor.States);
            Assert.Equal(crate.GetComponent<BoxCollider2D>(), floor.acts[0].collision2D.collider);
            // The particle hit is acted on by the Probe on the emitter, with the wall's collider
            // in trigger2D.
            Assert.Equal("PARTICLE", shot.States);
            Assert.Equal(wall.GetComponent<BoxCollider2D>(), shot.acts[0].trigger2D);
        }

        [Theory]
        [InlineData("", 1, 1)]
        [InlineData("kind", 0, 0)]
        [InlineData("layer", 0, 0)]
        [InlineData("axisStart", 0, 0)]
        [InlineData("axisEnd", 0, 0)]
        [InlineData("speed", 0, 0)]
        [InlineData("rigidbody", 0, 0)]
        [InlineData("custom", 0, 1)]
        public void Trigger_KindLayerVelocityThenCustomFilters(string failing, int acts, int asked)
        {
            GameObject zone = Box("zone", Vector2.zero, Vector2.one, true);
            zone.AddComponent<Rigidbody2D>().isKinematic = true;
            var probe = zone.AddComponent<Probe>();
            var gate = zone.AddComponent<Gate>();
            Trigger.TriggerSettings s = probe.triggerSettings;
            var rb = s.rigidbodyFilter;
            s.events = Kind.ACT_ON_TRIGGER_ENTER_2D;
            s.customFilters = new Trigger.ContactFilter[] { null, gate };
            // The mover starts 0.9 above the zone, overlapping it, so the first frame brings a 2D
            // trigger enter on layer 8.
            GameObject mover = Box("mover", new Vector2(0, 0.9f), Vector2.one);
            mover.layer = 8;
            if (failing == "rigidbody")
                rb.requireRigidbody = true;
            else
            {
                var body = mover.AddComponent<Rigidbody2D>();
                body.isKinematic = true;
                body.velocity = new Vector2(3, -4);
            }
            if (failing == "kind") s.events = Kind.ACT_ON_TRIGGER_STAY_2D;
            if (failing == "layer") s.layerMask = ~(1 << 8);
            if (failing == "axisStart") rb.velocityComponentRangeStart = new Vector3(-9, -3, -9);
            if (failing == "axisEnd") rb.velocityComponentRangeEnd = new Vector3(2, 9, 9);
            // The velocity (3, -4) has a magnitude of 5, so a limit of 4.9 rejects it. A y start
            // of -3 is above -4, and an x end of 2 is below 3.
            if (failing == "speed") rb.maxVelocityMagnitude = 4.9f;
            if (failing == "custom") gate.pass = false;
            Simulation.Frame();
            Assert.Equal(acts, probe.acts.Count);
            // asked stays 0 in every failing case except custom, which shows the built-in checks
            // run before custom filters. In the passing case the null entry in customFilters
            // doesn't stop the gate from being asked.
            Assert.Equal(asked, gate.asked);
        }

        [Theory]
        [InlineData((Kind)0)]
        [InlineData(Kind.ACT_ON_TRIGGER_ENTER_2D)]
        [InlineData(Kind.ACT_ON_TRIGGER_ENTER_2D | Kind.ACT_ON_TRIGGER_EXIT_2D)]
        public void Trigger_StayActsOnlyInsideStayWindow_RestartedByExitAndEnter(Kind disabled)
        {
            var probe = Box("zone", Vector2.zero, Vector2.one, true).AddComponent<Probe>();
            // Stays are acted on only between 0.09 and 0.21 seconds after entry. At the
            // simulation's frame rate that window holds six STAY acts, whether or not enter itself
            // is acted on.
            probe.triggerSettings.minStayTime = 0.09f;
            probe.triggerSettings.maxStayTime = 0.21f;
            probe.triggerSettings.events &= ~disabled;
            // Only (Kind)0 leaves enter enabled. Exit stays enabled in the first two cases.
            bool enterEnabled = disabled == 0, exitEnabled = (disabled & Kind.ACT_ON_TRIGGER_EXIT_2D) == 0;
            GameObject mover = Box("mover", Vector2.zero, Vector2.one);
            mover.AddComponent<Rigidbody2D>().isKinematic = true;
            Simulation.Seconds(0.5f);
            string once = (enterEnabled ? "ENTER " : "") + "STAY STAY STAY STAY STAY STAY";
            Assert.Equal(once, probe.States);
            // One frame away ends the contact. Returning re-enters and restarts the stay window,
            // so the same sequence repeats, with EXIT between the two runs when exit is enabled.
            mover.transform.position = new Vector2(5, 0);
            Simulation.Frame();
            mover.transform.position = Vector2.zero;
            Simulation.Seconds(0.5f);
            Assert.Equal(once + (exitEnabled ? " EXIT " : " ") + once, probe.States);
        }
    }
}
