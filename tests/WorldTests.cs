/*
 * Exercises world behaviour in a started scene: the shop preview shows the centred item's model
 * after a short delay, the object pool reuses inactive items before growing, rocks play a hit and
 * then break, touch functions call methods on tagged objects, and the death fog clears coins and
 * lanes after set times. Time moves only through Engine.EndFrame, so each step of delay is checked
 * on both sides of its limit.
 */
using System;
using System.IO;
using System.Linq;
using RoadCrossing;
using RoadCrossing.Types;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest {
    /// <summary>
    /// One flag per preview model, in list order.
    /// </summary>
    bool[] ModelsActive => scene.preview.monster.Select(m => m.activeSelf).ToArray();

    [Fact]
    public void CentredItemShowsItsModelAfterTheDelay() {
        scene.Start();
        scene.shopList.CenterOn(scene.shopItems[2].transform);
        // At 0.2 s all models are still active; by 0.3 s only the centred item's model (index 2)
        // remains.
        Engine.EndFrame(0.2f);
        Assert.Equal(new[] { true, true, true }, ModelsActive);

        Engine.EndFrame(0.1f);
        Assert.Equal(new[] { false, false, true }, ModelsActive);
    }

    [Fact]
    public void CentringAgainCancelsThePendingModel() {
        scene.Start();
        scene.shopList.CenterOn(scene.shopItems[1].transform);
        Engine.EndFrame(0.1f);
        scene.shopList.CenterOn(scene.shopItems[2].transform);
        // The second centring restarts the delay: 0.25 s after it nothing has changed, and by 0.35
        // s only model 2 is left.
        Engine.EndFrame(0.25f);
        Assert.Equal(new[] { true, true, true }, ModelsActive);

        Engine.EndFrame(0.1f);
        Assert.Equal(new[] { false, false, true }, ModelsActive);
    }

    [Fact]
    public void PoolReusesThenGrows() {
        // Before Start the pool is empty, so it returns null.
        Assert.Null(scene.pool.GetPooledObject(scene.coin));
        scene.Start();
        GameObject first = scene.pool.GetPooledObject(scene.coin);
        Assert.False(first.activeSelf);
        // An inactive object is handed out again for as long as it stays inactive.
        Assert.Same(first, scene.pool.GetPooledObject(scene.coin));
        first.SetActive(true);
        GameObject second = scene.pool.GetPooledObject(scene.coin);
        second.SetActive(true);
        // With both coins active, the pool grows by one clone, appended at index 2.
        GameObject grown = scene.pool.GetPooledObject(scene.coin);

        Assert.Equal(scene.Coins.Take(2), new[] { first, second });
        Assert.Same(scene.Coins[2], grown);
        Assert.Equal("Coin(Clone)", grown.name);
        // Rocks are not pooled, so null.
        Assert.Null(scene.pool.GetPooledObject(scene.rock));
    }

    [Fact]
    public void FullPoolWithoutGrowthSkipsDestroyed() {
        scene.pool.allowGrow = false;
        scene.Start();
        scene.Coins.ForEach(c => c.SetActive(true));
        // No growth and every coin active gives null.
        Assert.Null(scene.pool.GetPooledObject(scene.coin));

        GameObject destroyed = scene.Coins[0], kept = scene.Coins[1];
        destroyed.SetActive(false);
        GameObject.Destroy(destroyed);
        kept.SetActive(false);
        // Destroy takes effect at the end of the frame; then the pool skips the destroyed entry
        // and returns the other inactive coin.
        Engine.EndFrame(0f);
        Assert.Same(kept, scene.pool.GetPooledObject(scene.coin));
    }

    [Fact]
    public void RockPlaysItsHitThenBreaks() {
        StringWriter speaker = new StringWriter();
        // Console output is captured to check the sound cue.
        Console.SetOut(speaker);
        scene.Start();
        scene.rock.SendMessage("OnTriggerEnter", scene.player);
        Engine.EndFrame(0f);

        // The first touch plays RockHit and writes rock-hit.
        Assert.True(scene.rock.GetComponent<Animation>().IsPlaying("RockHit"));
        Assert.Contains("rock-hit", speaker.ToString());

        scene.rock.SendMessage("OnTriggerEnter", scene.player);
        // After the second touch the rock remains until the frame ends, then it is gone and debris
        // appears at the asserted position.
        Assert.True(scene.rock);
        Engine.EndFrame(0f);
        Assert.False(scene.rock);
        GameObject debris = Engine.Objects.Single(o => o.name == "RockDebris(Clone)");
        Assert.Equal(new Vector3(2, 0, 5), debris.transform.position);
    }

    [Fact]
    public void TouchFunctionsReachTheirTargets() {
        Receiver receiver = scene.gameController.AddComponent<Receiver>();
        RCGBlock block = scene.rock.GetComponent<RCGBlock>();
        // Zero touches for removal keeps the rock, as the check at the end confirms.
        block.removeAfterTouches = 0;
        block.touchFunctions = new[] {
            new TouchFunction { targetTag = "GameController", functionName = "Hit", functionParameter = 2.5f },
            new TouchFunction { targetTag = "GameController" },
        };
        scene.Start();
        scene.rock.SendMessage("OnTriggerEnter", scene.player);
        scene.rock.SendMessage("OnTriggerEnter", scene.player);
        // Only the two player touches count, so two values are recorded and the lane survives the
        // lane destroyer.
        scene.rock.SendMessage("OnTriggerEnter", scene.laneDestroyer);
        Engine.EndFrame(10f);

        Assert.Equal(new[] { 2.5f, 2.5f }, receiver.values);
        Assert.True(scene.rock);
        Assert.True(scene.lane);
    }

    [Fact]
    public void FogClearsCoinsThenTheLane() {
        scene.Start();
        GameObject coin = scene.pool.GetPooledObject(scene.coin);
        coin.SetActive(true);
        scene.deathFog.SendMessage("OnTriggerEnter", coin.GetComponent<Collider>());
        scene.deathFog.SendMessage("OnTriggerEnter", scene.laneDestroyer);
        scene.deathFog.SendMessage("OnTriggerEnter", scene.player);

        // The coin goes at 2.0 s; the lane and its destroyer go at 5.0 s (1.9 + 0.1 + 2.9 + 0.1).
        Engine.EndFrame(1.9f);
        Assert.True(coin);
        Engine.EndFrame(0.1f);
        Assert.False(coin);
        Engine.EndFrame(2.9f);
        Assert.True(scene.lane);
        Engine.EndFrame(0.1f);
        Assert.False(scene.lane);
        Assert.False(scene.laneDestroyer);
    }

    class Receiver : MonoBehaviour {
        public readonly System.Collections.Generic.List<float> values = new System.Collections.Generic.List<float>();

        /// <summary>
        /// Records each value passed to Hit, so the test sees one entry per call.
        /// </summary>
        void Hit(float value) => values.Add(value);
    }
}
