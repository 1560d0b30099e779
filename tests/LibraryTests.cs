using System;
using System.Collections.Generic;
using System.Reflection;
using Telrolin.ComputerMagic;
using Telrolin.General;
using Telrolin.General.LoopingSprites;
using Telrolin.General.Purchasing;
using Telrolin.General.Selectables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using H = Telrolin.General.LoopingSprites.LoopingSpritesLerpToTarget.HorizontalConstraints;
using Object = UnityEngine.Object;
using TEvent = Telrolin.General.Event;

namespace Game.Tests
{
    public class LibraryTests : SceneTest
    {
        private readonly List<string> log = new List<string>();
        private int runs;

        private static object New(Type owner, string name, params object[] fields)
        {
            object o = Activator.CreateInstance(owner.GetNestedType(name, BindingFlags.NonPublic), true);
            for (int i = 0; i < fields.Length; i += 2)
                Set(o, (string)fields[i], fields[i + 1]);
            return o;
        }

        private static GameObject Child(GameObject parent, string name, Vector2 local = default)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = local;
            return child;
        }

        private static void Keys(string keys)
        {
            foreach (char c in keys)
            {
                Input.Type(c.ToString());
                Simulation.Frame();
            }
        }

        [Fact]
        public void TypedCheatCodeRunsItsAction_WrongKeyOrPauseResets()
        {
            var action = new UnityEvent();
            action.AddListener(() => runs++);
            var cheats = new GameObject("cheats").AddComponent<CheatCodeController>();
            object code = New(typeof(CheatCodeController), "CheatCode", "code", "abc", "action", action);
            Array codes = Array.CreateInstance(code.GetType(), 1);
            codes.SetValue(code, 0);
            Set(cheats, "cheats", codes);
            Keys("abc");
            Assert.Equal(1, runs);
            Keys("abxc");
            Simulation.Seconds(0.5f);
            Keys("ab");
            Simulation.Seconds(0.5f);
            Keys("c");
            Assert.Equal(2, runs);
            Keys("ab");
            Simulation.Seconds(1.1f);
            Keys("c");
            Assert.Equal(2, runs);
        }

        [Fact]
        public void AnimatorCallsReachOwnAndChildAnimators()
        {
            var root = new GameObject("root");
            var own = root.AddComponent<Animator>();
            var child = Child(root, "child").AddComponent<Animator>();
            var grandchild = Child(child.gameObject, "grandchild").AddComponent<Animator>();
            var animators = root.AddComponent<ChildAnimators>();
            animators.SetBool("run", true);
            animators.SetFloat("speed", 2);
            Assert.True(own.GetBool("run") && child.GetBool("run"));
            Assert.False(grandchild.GetBool("run"));
            Assert.Equal(2, child.GetFloat("speed"));
            animators.Rebind();
            Assert.False(own.GetBool("run") || child.GetBool("run"));
            animators.enabled = false;
            Assert.False(own.enabled || child.enabled);
            Assert.True(grandchild.enabled);
            animators.SetTrigger("jump");
            Assert.False(child.GetBool("jump"));
            animators.enabled = true;
            Assert.True(own.enabled && child.enabled);
        }

        private TEvent NewEvent()
        {
            var e = new GameObject("event").AddComponent<TEvent>();
            e.unityEvent.AddListener(() => runs++);
            return e;
        }

        [Fact]
        public void EventRunsNowOrAfterDelayOrIsCancelled()
        {
            TEvent e = NewEvent();
            e.Invoke(0);
            Assert.Equal(1, runs);
            e.Invoke(0.5f);
            Simulation.Seconds(0.4f);
            Assert.Equal(1, runs);
            Simulation.Seconds(0.2f);
            Assert.Equal(2, runs);
            e.defaultDelay = 0.3f;
            e.InvokeUniqueOverride();
            e.CancellUniqueInvoke();
            Simulation.Seconds(0.5f);
            Assert.Equal(2, runs);
        }

        [Theory]
        [InlineData(true, 1, 1)]
        [InlineData(false, 0, 1)]
        public void Event_PendingUniqueCallIsOverriddenOrKept(bool overrideUnique, int early, int late)
        {
            TEvent e = NewEvent();
            e.Invoke(1, true, false);
            e.Invoke(0.2f, true, overrideUnique);
            Simulation.Seconds(0.4f);
            Assert.Equal(early, runs);
            Simulation.Seconds(1);
            Assert.Equal(late, runs);
        }

        [Fact]
        public void Event_UniqueSlotFreedAfterRun_CancelsReachOnlyTheirCalls()
        {
            TEvent e = NewEvent();
            e.InvokeUniqueIfNotInvoking(0.2f);
            Simulation.Seconds(0.3f);
            e.InvokeUniqueIfNotInvoking(0.2f);
            Simulation.Seconds(0.3f);
            Assert.Equal(2, runs);
            e.Invoke(0.2f);
            e.InvokeUniqueOverride(0.2f);
            e.CancellUniqueInvoke();
            Simulation.Seconds(0.3f);
            Assert.Equal(3, runs);
            e.Invoke(0.2f);
            e.InvokeUniqueOverride(0.2f);
            e.CancellAllScheduledInvokes();
            Simulation.Seconds(0.3f);
            Assert.Equal(3, runs);
        }

        [Fact]
        public void CameraSizedToFixedWidthForTheScreen()
        {
            var camera = new GameObject("camera").AddComponent<FixedWidthCamera>().GetComponent<Camera>();
            try
            {
                camera.orthographic = true;
                Simulation.Frame();
                Assert.Equal(9, camera.orthographicSize, 3);
                Screen.SetResolution(1080, 1920, true);
                Simulation.Frame();
                Assert.Equal(16 * 1920 / 1080f, camera.orthographicSize, 3);
                camera.orthographic = false;
                Screen.SetResolution(1920, 1080, true);
                Simulation.Frame();
                // The half-width 16 seen at depth 16: tan(fov / 2) = 16 * 1080 / (1920 * 16).
                Assert.Equal(2 * Math.Atan(0.5625) * 180 / Math.PI, camera.fieldOfView, 3);
                Assert.Equal(16 * 1920 / 1080f, camera.orthographicSize, 3);
            }
            finally
            {
                Screen.SetResolution(1920, 1080, true);
            }
        }

        [Fact]
        public void FloatRangePicksLerpsFitsAndMeasures()
        {
            var range = new FloatRange(2, 6, FloatRange.ValueStrategy.MIDDLE);
            Assert.Equal(4, range.Value);
            range.Strategy = FloatRange.ValueStrategy.MINIMUM;
            Assert.Equal(2, range.Value);
            range.Strategy = FloatRange.ValueStrategy.MAXIMUM;
            Assert.Equal(6, range.Value);
            range.Strategy = FloatRange.ValueStrategy.RANDOM;
            Assert.InRange(range.Value, 2, 6);
            Assert.Equal(3, range.Lerp(0.25f));
            Assert.Equal(6, range.Fit(9));
            Assert.Equal(2, range.Fit(-1));
            Assert.Equal(0.75f, range.Mass(5));
            Assert.Equal(1.5f, range.Mass(8));
            Assert.Equal(1, range.Mass(8, true));
        }

        [Fact]
        public void FloatRange_MinNeverAboveMax()
        {
            var range = new FloatRange(6, 2);
            Assert.Equal((2f, 6f), (range.Min, range.Max));
            range.Set(9, 7);
            Assert.Equal((7f, 9f), (range.Min, range.Max));
            range.Min = 12;
            Assert.Equal((12f, 12f), (range.Min, range.Max));
            range.Max = 3;
            Assert.Equal((3f, 3f), (range.Min, range.Max));
            Assert.Equal(0, range.Mass(5));
        }

        private static LoopingSpriteController Backdrop(Vector2 size, params float[] xs)
        {
            var backdrop = new GameObject("backdrop");
            foreach (float x in xs)
                Child(backdrop, "sprite", new Vector2(x, size.y / 2)).AddComponent<SpriteRenderer>().size = size;
            return backdrop.AddComponent<LoopingSpriteController>();
        }

        [Fact]
        public void BackdropMovesAndWrapsByConstantSpeedOrGravity()
        {
            LoopingSpriteController move = Backdrop(Vector2.one, 0.5f, 1.5f);
            Set(move.gameObject.AddComponent<LoopinSpriteConstantMove>(), "movementSpeed", new Vector2(1, 0));
            Simulation.Seconds(1.2f);
            Assert.Equal(1.2f, move.Position.x, 3);
            Assert.Equal(1.7f, move.transform.GetChild(0).position.x, 3);
            Assert.Equal(0.7f, move.transform.GetChild(1).position.x, 3);
            move.Move(new Vector2(-4.6f, 0));
            Assert.Equal(0.6f, move.Position.x, 3);
            Assert.Equal(1.1f, move.transform.GetChild(0).position.x, 3);

            LoopingSpriteController sky = Backdrop(new Vector2(1, 10), 0.5f);
            var fall = sky.gameObject.AddComponent<LoopingSpriteGravityFall>();
            Set(fall, "terminalVelocity", 2f);
            Transform sprite = sky.transform.GetChild(0);
            Simulation.Frame();
            Assert.Equal(5, sprite.position.y, 4);
            Assert.Equal(-9.81f * 0.02f, fall.FallVelocity.y, 4);
            Simulation.Seconds(1);
            float y = sprite.position.y;
            Assert.Equal(-2, fall.FallVelocity.y, 4);
            Simulation.Seconds(1);
            Assert.Equal(y - 2, sprite.position.y, 3);
            Assert.Equal(sprite.position.y + 5, sky.Position.y, 3);
        }

        [Fact]
        public void BackdropStealsTargetMovementOrEasesToTarget()
        {
            LoopingSpriteController steal = Backdrop(Vector2.one, 0.5f, 1.5f);
            var thief = steal.gameObject.AddComponent<LoopingSpriteMovementSteal>();
            Set(thief, "stealX", true);
            var target = new GameObject("target").AddComponent<Rigidbody2D>();
            target.isKinematic = true;
            target.velocity = new Vector2(1, 1);
            thief.StealFrom(target.transform);
            Simulation.Seconds(0.5f);
            Assert.Equal(0, target.transform.position.x, 3);
            Assert.Equal(0.5f, target.transform.position.y, 3);
            Assert.Equal(1.5f, steal.Position.x, 3);
            Assert.Equal(0, steal.transform.GetChild(0).position.x, 3);
            thief.Stop();
            Simulation.Seconds(0.5f);
            Assert.Equal(0.5f, target.transform.position.x, 3);
            Assert.Equal(1.5f, steal.Position.x, 3);

            LoopingSpriteController eased = Backdrop(Vector2.one, 0.5f, 1.5f);
            var lerp = eased.gameObject.AddComponent<LoopingSpritesLerpToTarget>();
            Set(lerp, "horizontalConstraints", H.ALLOW_ONLY_RIGHT);
            lerp.TargetPosition = new Vector2(1.5f, 0);
            Simulation.Frame();
            Assert.Equal(0.24f, eased.Position.x, 3);
            Simulation.Seconds(2);
            Assert.Equal(1.5f, eased.Position.x, 3);
        }

        [Theory]
        [InlineData(H.ALLOW_LEFT_AND_RIGHT, 1.5f, 1.92f)]
        [InlineData(H.ALLOW_ONLY_LEFT, 0.5f, 1.76f)]
        [InlineData(H.ALLOW_ONLY_RIGHT, 1.95f, 1.992f)]
        public void LerpToTarget_HeadsForNearestAllowedCopyWithinMargin(H constraint, float target, float afterFrame)
        {
            LoopingSpriteController eased = Backdrop(Vector2.one, 0.5f, 1.5f);
            var lerp = eased.gameObject.AddComponent<LoopingSpritesLerpToTarget>();
            Set(lerp, "horizontalConstraints", constraint);
            Simulation.Frame();
            lerp.TargetPosition = new Vector2(target, 0);
            Simulation.Frame();
            Assert.Equal(afterFrame, eased.Position.x, 3);
        }

        private static PurchasableItem Item(int cost, bool owned = false)
        {
            var item = ScriptableObject.CreateInstance<PurchasableItem>();
            Set(item, "cost", cost);
            return Set(item, "purchased", owned);
        }

        private PurchasableItemController Shop(PurchasableItem item, bool listen = true, SelectablePurchaseGroup group = null)
        {
            var shop = new GameObject("shop");
            shop.SetActive(false);
            var c = shop.AddComponent<PurchasableItemController>();
            Set(c, "item", item);
            Set(c, "listen", listen);
            Set(c, "purchasedView", new GameObject("owned"));
            Set(c, "nonPurchasedView", new GameObject("new"));
            Set(c, "costView", new GameObject("cost").AddComponent<Text>());
            Set(Get(c, "pickFromGroup"), "group", group);
            foreach (string e in new[] { "onPurchase", "onPurchaseFail", "onAlreadyPurchased", "onAttachPurchased", "onAttachNonPurchased" })
                ((UnityEvent)Get(c, e)).AddListener(() => log.Add(e));
            shop.SetActive(true);
            return c;
        }

        private static string Views(PurchasableItemController c) =>
            ((GameObject)Get(c, "purchasedView")).activeSelf + " " + ((GameObject)Get(c, "nonPurchasedView")).activeSelf + " " + ((Text)Get(c, "costView")).text;

        [Fact]
        public void ShopBuysTheItemPickedFromTheGroupWithPoints()
        {
            Points.Adjust(80);
            PurchasableItem a = Item(50), b = Item(30);
            var group = new GameObject("group").AddComponent<SelectablePurchaseGroup>();
            Set(group, "items", new[] { a, b });
            PurchasableItemController shop = Shop(a, group: group);
            Assert.Equal("False True 50", Views(shop));
            group.Select(1);
            Assert.Equal("False True 30", Views(shop));
            shop.TryPurchase();
            Assert.Equal(50, Points.Balance);
            Assert.Equal("True False 30", Views(shop));
            Assert.True(b.Purchased);
            Assert.False(a.Purchased);
            Assert.Equal("onAttachNonPurchased onAttachNonPurchased onPurchase", string.Join(" ", log));
            var gone = new GameObject("gone");
            gone.SetActive(false);
            var stale = gone.AddComponent<PurchasableItemController>();
            ((UnityEvent)Get(stale, "onAlreadyPurchased")).AddListener(() => log.Add("stale"));
            stale.Item = b;
            Object.Destroy(gone);
            log.Clear();
            shop.TryPurchase();
            Assert.Equal("onAlreadyPurchased", string.Join(" ", log));
            PurchasableItem sameKey = Set(Item(30), "stateKeyInPlayerPrefs", Get(b, "stateKeyInPlayerPrefs"));
            Assert.True(sameKey.Purchased);
        }

        [Theory]
        [InlineData(false, true, "onPurchaseFail")]
        [InlineData(false, false, "onPurchaseFail")]
        [InlineData(true, true, "onAlreadyPurchased")]
        [InlineData(true, false, "onAlreadyPurchased")]
        public void Shop_RefusedPurchaseTellsOnceAndChangesNothing(bool owned, bool listen, string outcome)
        {
            Points.Adjust(20);
            PurchasableItem item = Item(50, owned);
            PurchasableItemController shop = Shop(item, listen);
            log.Clear();
            shop.TryPurchase();
            Assert.Equal(outcome, string.Join(" ", log));
            Assert.Equal(20, Points.Balance);
            Assert.Equal(owned, item.Purchased);
            Assert.Equal(owned + " " + !owned + " 50", Views(shop));
        }

        private static RagdollSwitch2D Ragdoll(bool onStart, out Rigidbody2D bone)
        {
            var body = Box("body", new Vector2(0, 3), Vector2.one);
            body.SetActive(false);
            var bones = Child(body, "bones");
            GameObject b = Box("bone", new Vector2(0.5f, 3), new Vector2(0.5f, 0.5f));
            b.transform.SetParent(bones.transform);
            bone = b.AddComponent<Rigidbody2D>();
            var ragdoll = body.AddComponent<RagdollSwitch2D>();
            Set(ragdoll, "ragdollOnStart", onStart);
            Set(ragdoll, "baseCollider", body.GetComponent<BoxCollider2D>());
            Set(ragdoll, "ragdollRoot", bones);
            body.SetActive(true);
            return ragdoll;
        }

        [Fact]
        public void RagdollSwitchesOnAndResetsToFirstPose()
        {
            RagdollSwitch2D ragdoll = Ragdoll(false, out Rigidbody2D bone);
            var baseCollider = ragdoll.GetComponent<BoxCollider2D>();
            Assert.False(bone.simulated);
            ragdoll.RagdollOn = true;
            Assert.False(baseCollider.enabled);
            Simulation.Seconds(0.5f);
            Assert.True(bone.transform.position.y < 2.5f);
            ragdoll.ResetItem();
            Assert.Equal(3, bone.transform.position.y, 4);
            Assert.Equal(Vector2.zero, bone.velocity);
            Assert.False(bone.simulated || ragdoll.RagdollOn);
            Assert.True(baseCollider.enabled);
        }

        private static Transform Point(float x, float angle)
        {
            Transform point = new GameObject("point").transform;
            point.position = new Vector2(x, 0);
            point.rotation = Quaternion.Euler(0, 0, angle);
            return point;
        }

        private static int Harvest()
        {
            int n = 0;
            for (SpawnableItem s; (s = Object.FindObjectOfType<SpawnableItem>()) != null; n++)
                Object.Destroy(s.gameObject);
            return n;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SpawnsRandomItemsAtRandomPoints_PausedWithTheSpawner(bool spown)
        {
            string k = spown ? "spown" : "spawn";
            Type kind = spown ? typeof(SpownableItem) : typeof(SpawnableItem);
            Array items = Array.CreateInstance(kind, 2);
            for (int i = 0; i < 2; i++)
            {
                var prefab = new GameObject("item" + i);
                prefab.SetActive(false);
                items.SetValue(prefab.AddComponent(kind), i);
            }
            var spawner = (Behaviour)new GameObject("spawner").AddComponent(spown ? typeof(RandomTimeIntervalSpowner) : typeof(RandomTimeIntervalSpawner));
            Set(spawner, k + "ableItems", items);
            Set(Get(spawner, k + "ItemSettings"), k + "Points", new[] { Point(1, 0), Point(-1, 90) });
            Set(Get(spawner, k + "TimeSettings"), "interval", new FloatRange(1, 1));
            var seen = new HashSet<string>();
            for (int i = 0; i < 100; i++)
            {
                SpawnableItem s = spown ? ((RandomSpownController)spawner).Spown() : ((RandomSpawnController)spawner).Spawn();
                Assert.True(s.gameObject.activeSelf);
                Assert.Equal(s.transform.position.x > 0 ? 0 : 90, s.transform.eulerAngles.z, 3);
                seen.Add(s.name + s.transform.position.x);
            }
            Assert.Equal(4, seen.Count);
            Assert.Equal(100, Harvest());
            Simulation.Seconds(0.4f);
            spawner.enabled = false;
            Simulation.Seconds(1.8f);
            Assert.Equal(0, Harvest());
            spawner.enabled = true;
            Simulation.Seconds(0.3f);
            spawner.enabled = false;
            Simulation.Seconds(1);
            Assert.Equal(0, Harvest());
            spawner.enabled = true;
            Simulation.Seconds(0.2f);
            Assert.Equal(0, Harvest());
            Simulation.Seconds(0.2f);
            Assert.Equal(1, Harvest());
            Simulation.Seconds(0.9f);
            Assert.Equal(0, Harvest());
            Simulation.Seconds(0.2f);
            Assert.Equal(1, Harvest());
        }

        [Fact]
        public void CollisionWithChosenLayerResetsItemsAfterDelay()
        {
            var lava = Box("lava", Vector2.zero, new Vector2(4, 1));
            var reset = lava.AddComponent<ResetOnCollision>();
            RagdollSwitch2D ragdoll = Ragdoll(true, out Rigidbody2D bone);
            bone.gameObject.layer = 8;
            Box("crate", new Vector2(1.5f, 0.8f), new Vector2(0.5f, 0.5f)).AddComponent<Rigidbody2D>();
            reset.resettables = new ResettableItem[] { ragdoll };
            reset.collisionLayers = 1 << 8;
            reset.delay = 0.5f;
            float hit = -1, done = -1, boneAtReset = 0;
            reset.onCollision.AddListener(() => hit = Time.time);
            reset.onReset.AddListener(() => (done, boneAtReset) = (Time.time, bone.transform.position.y));
            Simulation.Seconds(1.5f);
            Assert.InRange(hit, 0.6f, 0.8f);
            Assert.Equal(hit + 0.5f, done, 1);
            Assert.Equal(3, boneAtReset, 3);
        }

        [Fact]
        public void RandomKeysAreLowercaseOfTheLength()
        {
            string key = Telrolin.General.Utils.Random.GenerateKey(2000);
            Assert.Equal(2000, key.Length);
            Assert.Matches("^[a-z]+$", key);
            Assert.Contains('a', key);
            Assert.Contains('z', key);
            Assert.Equal(64, Telrolin.General.Utils.Random.GenerateKey().Length);
            Assert.Equal("", Telrolin.General.Utils.Random.GenerateKey(0));
        }
    }
}
