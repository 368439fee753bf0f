/*
 * Exercises the standalone parts in isolation: the persistent sound player, the simple button,
 * toggle and popup, the scale pulse, the sprite and frame animators and the debug log. Parts built
 * outside a scene go through Build, which fills serialized fields before the object wakes, then
 * each test steps time and checks the result.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>Adds a component to a new object and fills its fields before Awake, as a scene does.</summary>
    static T Build<T>(Action<T> fill) where T : Component, new()
    {
        var go = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added and filled, so Awake only runs on
        // reactivation, with fields set.
        go.SetActive(false);
        var component = go.AddComponent<T>();
        fill(component);
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void OneSoundPlayerKeptAcrossScenesPlaysEachClipOnItsOwnSource()
    {
        Launch();
        Do("wait 5");
        var player = SFXPlayer.instance;
        Assert.Equal("SFXPlayer(Clone)", player.name);
        player.Play("hit");
        player.Play("hit");
        player.Play("bonus");
        var sources = player.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToArray();
        // Two plays of hit reuse one source; each distinct clip gets its own child source, named
        // after it.
        Assert.Equal(new[] { "hit", "bonus" }, sources.Select(s => s.name));
        Assert.All(sources, s => Assert.Equal(s.name, s.lastPlayed.name));
        player.mute = true;
        Assert.All(sources, s => Assert.True(s.mute));
        Play(2);
        // The same player survives loading GamePlay.
        Assert.Same(player, SFXPlayer.instance);
        Assert.True(player != null);
    }

    [Fact]
    public void SimpleButtonPlaysTheButtonSoundAndSimpleToggleKeepsItsOffImageInStep()
    {
        ToGamePlay(2);
        Do("click OptionButton");
        Assert.True(Played("button"));
        Assert.False(Shown("SoundOffImage"));
        Do("toggle SoundToggle");
        Assert.True(Shown("SoundOffImage"));
        One<UISimpleToggle>().isOn = true;
        Assert.False(Shown("SoundOffImage"));
    }

    [Fact]
    public void SimplePopupReportsTheClickedButtonsIndex()
    {
        Launch();
        Do("wait 5");
        int result = -1;
        Build<UISimplePopup>(p => p.Set("_buttons", new[] { Scenes.Add<Button>("First", p.transform), Scenes.Add<Button>("Second", p.transform) })).onResult = r => result = r;
        Do("wait 0.05", "click Second");
        // Clicking the second button reports index 1.
        Assert.Equal(1, result);
    }

    [Fact]
    public void ScaleMotionPulsesItsTargetOnce()
    {
        Launch();
        Do("wait 5");
        var motion = Build<ScaleMotion>(m => m.Set("_target", m.transform).Set("_endValue", 1.5f).Set("_duration", 0.5f));
        motion.Execute();
        Do("wait 0.5");
        // The target reaches 1.5 at half a second and is back at 1 after the same duration again.
        Assert.Equal(1.5f, motion.transform.localScale.x, 2);
        Do("wait 0.5");
        Assert.Equal(1f, motion.transform.localScale.x, 2);
    }

    [Fact]
    public void SpriteAnimatorPlaysItsSpritesAtItsRateThenHides()
    {
        Launch();
        Do("wait 5");
        Image image = null;
        var sprites = new[] { new Sprite { name = "a" }, new Sprite { name = "b" } };
        var animator = Build<SpriteAnimator>(a => a.Set("_renderer", image = a.gameObject.AddComponent<Image>()).Set("_images", sprites).Set("_fps", 10f));
        image.enabled = false;
        animator.Play();
        Assert.True(image.enabled);
        Assert.Equal("a", image.sprite.name);
        Do("wait 0.1");
        // At 10 fps each sprite lasts 0.1 seconds; after the last the image hides and playing
        // stops.
        Assert.Equal("b", image.sprite.name);
        Do("wait 0.1");
        Assert.False(image.enabled);
        Assert.False(animator.IsPlaying);
    }

    [Fact]
    public void EffectVacationShowsItsFramesOneByOne()
    {
        Launch();
        Do("wait 5");
        GameObject[] frames = null;
        var effect = Build<EffectVacation>(e => e.Set("_fps", 10f).Set("_images", frames = new[] { new GameObject("Frame0"), new GameObject("Frame1") }));
        Assert.All(frames, f => Assert.False(f.activeInHierarchy));
        effect.Play();
        // Exactly one frame is active at a time, advancing every 0.1 seconds, and all are off at
        // the end.
        Assert.Equal(new[] { true, false }, frames.Select(f => f.activeInHierarchy));
        Do("wait 0.1");
        Assert.Equal(new[] { false, true }, frames.Select(f => f.activeInHierarchy));
        Do("wait 0.1");
        Assert.All(frames, f => Assert.False(f.activeInHierarchy));
        Assert.False(effect.IsPlaying);
    }

    [Fact]
    public void DebuggerWritesIntoLogTextAndTestLogsTheCopysCountAndType()
    {
        ToGamePlay(2);
        Com.ValvaNex.Debugging.Debugger.SetLog(42);
        Assert.Equal("42", TextOf("LogText"));
        new GameObject("Test").AddComponent<Test>().Execute();
        // The log must end with two 3s and the list's type name.
        Assert.EndsWith("3\n3\nSystem.Collections.Generic.List`1[System.Int32]\n", Log);
    }
}
