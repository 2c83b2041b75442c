using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The map scene as a story finds it: the Tutorial object, and a ScreenManager holding the
/// talking_head StoryWnd with its two heads (icon view with a node per personage and emotion, speech
/// bubble, text, colours), over a new player that is put back afterwards.
/// </summary>
public class TutorialTests : IDisposable
{
    private readonly IDisposable _player;
    private StoryWnd _wnd;

    public TutorialTests()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        _player = LoadedGame.NewPlayer();
        DataStorage.Player.Name = "Ann";

        var view = new GameObject("head_view");
        view.SetActive(false);
        var pers = Add<NodeStorage>(view.transform, "Fireball");
        pers.Nodes = new[] { new GameObject("Calm") };
        pers.Nodes[0].transform.SetParent(pers.transform);
        view.AddComponent<NodeStorage>().Nodes = new[] { pers.gameObject };

        var root = new GameObject("menu");
        root.SetActive(false);
        root.AddComponent<ScreenManager>();
        _wnd = Add<StoryWnd>(root.transform, "talking_head");
        Add<Button>(_wnd, "btn_close");
        foreach (var side in new[] { "pers_left", "pers_right" })
        {
            var head = Add<Transform>(_wnd, side).gameObject;
            Add<Text>(head.transform, "txt_msg");
            Add<Animation>(head.transform, "bubble");
            var icon = Add<PrefabPlace>(head.transform, "icon");
            Set(icon, "_prefab", view);
            for (var i = 0; i < 2; i++)
                JsonUtility.FromJsonOverwrite("{\"_colors\":[{\"r\":1,\"a\":1},{\"g\":1,\"a\":1}]}", Add<ColorStorage>(head.transform, "color"));
            head.AddComponent<SpokenHead>();
        }
        // The scene's Tutorial runs no tutor until one is added.
        JsonUtility.FromJsonOverwrite("{\"_tutor\":-1}", new GameObject("tutorial").AddComponent<Tutorial>());
        root.SetActive(true);
        EngineLoop.Step();
    }

    public void Dispose()
    {
        // An unknown stage name ends whatever a test left queued in Tutorial's static stages.
        Tutorial.Instance.Jump("_none_");
        _player.Dispose();
    }

    private Text Msg(string side)
    {
        return _wnd.transform.Find(side + "/txt_msg").GetComponent<Text>();
    }

    private void Next()
    {
        _wnd.transform.Find("btn_close").GetComponent<Button>().Press();
        EngineLoop.Run(2);
    }

    [Fact]
    public void TheFirstStoryRunsItsStagesInOrderAndMarksItselfDone()
    {
        // The map's check after the book opens: a new player is on mission 0, which starts Story1.
        Tutorial.CheckStory();
        Assert.Equal(DopTutors.Story1, Tutorial.Instance.DopTutor);
        EngineLoop.Step();
        Assert.IsType<TutorStory>(Tutorial.Instance.GetCurStage().Action);
        Assert.True(_wnd.Visible);
        Assert.Contains(">Ann</color>! The pages", Msg("pers_left").text);
        Assert.False(_wnd.transform.Find("pers_right").gameObject.activeSelf);

        Next();
        Assert.True(_wnd.Visible);
        Assert.Equal(Lang.Get("story1_text2"), Msg("pers_left").text);

        // The last story closes the window; TutorFinishPhase marks Story1 done and ends the tutor.
        Next();
        Assert.False(_wnd.Visible);
        Assert.True(Tutorial.IsDopTutorComplete(DopTutors.Story1));
        Assert.False(Tutorial.Instance.HaveDopTutors);
        Assert.Null(Tutorial.Instance.GetCurStage());
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CheckStoryMarksPassedMissionsStoriesDoneAndStartsOnlyTheCurrentOne()
    {
        for (var i = 1; i <= 3; i++)
            DataStorage.Player.Results.Add(new MissionResult { BestScores = 100, Stars = 1 });

        Tutorial.CheckStory();
        Assert.True(Tutorial.IsDopTutorComplete(DopTutors.Story1));
        Assert.True(Tutorial.IsDopTutorComplete(DopTutors.Story2));
        Assert.True(Tutorial.IsDopTutorComplete(DopTutors.Story3));
        Assert.Equal(DopTutors.Story4, Tutorial.Instance.DopTutor);
        Assert.False(Tutorial.IsDopTutorComplete(DopTutors.Story4));

        // While a tutor runs, neither check starts another.
        DataStorage.Player.AddPers(2);
        Tutorial.CheckDopTutorChangePers();
        Tutorial.CheckStory();
        Assert.Equal(DopTutors.Story4, Tutorial.Instance.DopTutor);

        // In challenge 1 of the challenge scene, a player who has character 3 has Story25 done,
        // and Story7 (mission 29) stays unseen.
        Tutorial.SetDopTutorCompleted(DopTutors.Story4);
        DataStorage.Player.AddPers(3);
        var challengeScene = new GameObject("challenge");
        challengeScene.SetActive(false);
        typeof(ScreenManager).GetProperty("CurManager").SetValue(null, challengeScene.AddComponent<ChallengeContext>());
        ChallengeContext.ChallengeIdx = 1;
        Tutorial.CheckStory();
        Assert.True(Tutorial.IsDopTutorComplete(DopTutors.Story25));
        Assert.False(Tutorial.IsDopTutorComplete(DopTutors.Story7));
        Assert.False(Tutorial.Instance.HaveDopTutors);
    }

    [Fact]
    public void EachShippedTutorialOfChapter0BuildsItsStagesWithTextsOfTheTableAndEndsByMarkingItselfDone()
    {
        // ChangePers and the stories whose missions lie in chapter 0 (Story7 is mission 29).
        for (var tutor = DopTutors.ChangePers; tutor <= DopTutors.Story7; tutor++)
        {
            var stages = utils.JSON.Parse(ResStorage.GetText("tutorial/" + tutor))["Stages"];
            for (var i = 0; i < stages.Count; i++)
            {
                var action = new TutorStage(stages[i]).Action;
                Assert.NotNull(action);
                var text = stages[i].GetKey("TextLeft");
                if (action is TutorStory)
                    Assert.NotEqual(text, Lang.Get(text));
            }
            Assert.IsType<TutorFinishPhase>(new TutorStage(stages[stages.Count - 1]).Action);
            Assert.Equal(tutor.ToString(), stages[stages.Count - 1].GetKey("Type"));
        }
    }
}
