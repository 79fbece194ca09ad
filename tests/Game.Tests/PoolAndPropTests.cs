/*
 * Tests Pool<T> and Prop on objects built by hand, filling their private serialized fields through
 * reflection.
 */
using System.Reflection;

using UnityEngine;
using Xunit;

public class PoolAndPropTests : GameTest {

    static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void PoolReusesTheLastStoredObjectAndGrowsOnDemand() {
        GameObject holder = new GameObject("RotatorPool");
        // The holder stays inactive while preload and m_Object are set, so the pool starts with
        // them once activated and makes its 2 copies.
        holder.SetActive(false);
        Pool<Rotator> pool = holder.AddComponent<Pool<Rotator>>();
        pool.preload = 2;
        Set(pool, "m_Object", Object.FindObjectOfType<Rotator>());
        holder.SetActive(true);
        Assert.Equal(2, holder.transform.childCount);

        Rotator first = pool.New();
        Rotator second = pool.New();
        Assert.True(first.gameObject.activeSelf && second.gameObject.activeSelf);
        Assert.NotSame(first, second);
        Rotator third = pool.New();
        Assert.Equal(3, holder.transform.childCount);

        // A stored object is hidden and handed out again by the next New before any fresh copy is
        // made.
        pool.Store(first);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.New());
        Assert.NotSame(third, first);

        GameObject otherParent = new GameObject("OtherParent");
        third.transform.parent = otherParent.transform;
        pool.Store(third);
        // Destroying the other parent takes the stored third with it, so New must still return a
        // live, active object.
        Object.Destroy(otherParent);
        Rotator fresh = pool.New();
        Assert.True(fresh && fresh.gameObject.activeSelf);
    }

    [Fact]
    public void PropShowsAtItsRateAndMarksTheHighscore() {
        GameObject shown = new GameObject("Prop", typeof(Renderer));
        shown.SetActive(false);
        Material normal = new Material(), highscore = new Material();
        Prop prop = new Prop();
        Set(prop, "m_GameObject", shown);
        Set(prop, "m_NormalMaterial", normal);
        Set(prop, "m_HighscoreMaterial", highscore);

        // Before m_Rate is set, TryActivate fails. A rate of 1.0 makes the prop show.
        Assert.False(prop.TryActivate());
        Assert.False(shown.activeSelf);
        Set(prop, "m_Rate", 1.0f);
        Assert.True(prop.TryActivate());
        Assert.True(shown.activeSelf);

        prop.Disable();
        // The highscore marker shows the object with the highscore material even after Disable.
        // The next Disable hides it and restores the normal material.
        prop.SetHighscoreMarker();
        Assert.True(shown.activeSelf);
        Assert.Same(highscore, shown.GetComponent<Renderer>().material);
        prop.Disable();
        Assert.False(shown.activeSelf);
        Assert.Same(normal, shown.GetComponent<Renderer>().material);
    }
}
