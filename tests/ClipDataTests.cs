using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClipDataTests
{
    [Fact]
    public void ShippedClipDataHoldsAnEntryForEveryEventWithLayersAndCues()
    {
        var clips = SoundsManager.ClipsStates;

        Assert.Equal("Audio/Cat", clips.FolderPath);
        foreach (SoundsManager.Event e in Enum.GetValues(typeof(SoundsManager.Event)))
        {
            if (e != SoundsManager.Event.NULL) Assert.NotNull(clips.GetClipEntryById(e.ToString()));
        }
        var win = clips.GetClipEntryById("GameBubbleYouWin");
        Assert.Equal(2, win.ClipLayers.Count);
        Assert.Equal("mouTalk", win.ClipLayers[1].AnimationData[0].NewAnimationState);
        var text = win.ClipLayers[0].TextData.Single();
        Assert.Equal(0.5f, text.TextStartTime);
        Assert.Equal("win", text.TextHighlightData[0].Data[0].Text);
        Assert.Equal(0.2f, text.TextHighlightData[0].Data[0].Delay);
    }

    [Fact]
    public void RandomEntriesAreDealtOnceEachBeforeAnyRepeats()
    {
        var clips = SoundsManager.ClipsStates;
        int count = clips.Data.Count;

        for (int round = 0; round < 2; round++)
        {
            var dealt = Enumerable.Range(0, count).Select(i => clips.GetRandomClipEntry()).ToList();
            Assert.Equal(count, dealt.Distinct().Count());
        }
    }

    [Fact]
    public void LookupsAndCueOrder()
    {
        Assert.Null(SoundsManager.ClipsStates.GetClipEntryById("NoSuchClip"));

        var empty = new ClipEntry("empty");
        var layer = empty.GetClipLayer(null);
        Assert.Same(layer, empty.ClipLayers.Single());
        Assert.Null(empty.GetClipLayer(new ClipLayer()));

        var cues = new List<AnimationStateOnAuidoClip>
        {
            new AnimationStateOnAuidoClip("c", 2f, 1f), new AnimationStateOnAuidoClip("a", 0f, 1f), new AnimationStateOnAuidoClip("b", 0.5f, 1f)
        };
        cues.Sort();
        Assert.Equal("abc", string.Concat(cues.Select(c => c.NewAnimationState)));
        var texts = new List<TextStateOnAuidoClip> { new TextStateOnAuidoClip("b", 1f), new TextStateOnAuidoClip("a", 0f) };
        texts.Sort();
        Assert.Equal("ab", string.Concat(texts.Select(t => t.NewTextState)));
    }
}
