// Balloons and baskets (CrCrates), started as the program starts a mini-game: a round through its level set-up
// and input, then the drop's rules and the way out.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CrTests : EngineTest
{
    /// <summary>
    /// A screen point that no item the tests touch covers. Clicking it interrupts the intro, and
    /// dropping a picture there is a drop elsewhere.
    /// </summary>
    private static readonly Vector3 Sky = new Vector3(400, 300, 0);

    private UiCrMain mCr;

    public CrTests()
    {
        // Loads the hub, starts mini-game 13, and waits for its intro voice before finding the
        // game's UI.
        LoadActivities();
        LhGameManager.startMiniGame(13);
        Assert.True(RunUntil(() => Host.Log.Contains("[sound] VoCrIntro")));
        mCr = GameObject.Find("PfUiCrMain").GetComponent<UiCrMain>();
    }

    private UiItem Item(string inName)
    {
        return mCr.FindItem(inName);
    }

    // The basket that the picture on cloud inCloud belongs to.
    private UiItem BasketOf(int inCloud)
    {
        // mAnswers is private, so it is read by reflection. It maps a picture's name to a
        // zero-based basket index: index 0 gives BtnCrBasket1.
        FieldInfo field = typeof(UiCrMain).GetField("mAnswers", BindingFlags.NonPublic | BindingFlags.Instance);
        Dictionary<string, int> answers = (Dictionary<string, int>)field.GetValue(mCr);
        // The picture is the first child item of its cloud, and its name is the key into mAnswers.
        return Item("BtnCrBasket" + (answers[Item("BtnCrCloud" + inCloud).FindChildItemAt(0).GetName()] + 1));
    }

    private static List<string> Since(int inMark)
    {
        // The log lines added since a mark taken from Host.Log.Count.
        return Host.Log.Skip(inMark).ToList();
    }

    private UiItem OtherBasket(UiItem inBasket)
    {
        return Item(inBasket.GetName() == "BtnCrBasket1" ? "BtnCrBasket2" : "BtnCrBasket1");
    }

    private bool SpeakerStopped()
    {
        // A negative pPlayingAnim means the speaker animation has stopped.
        return ((UiAnim2D)Item("BtnCrSpeaker")).pPlayingAnim < 0;
    }

    [Fact]
    public void TwoRoundsOfSortingPicturesEndInTheDoneDialogThatLeadsBackToTheHub()
    {
        Click(Sky);
        Assert.Contains("[log] intro VO interrupted", Host.Log);
        Assert.True(RunUntil(SpeakerStopped));

        int mark = Host.Log.Count;
        // Hovering basket 1 first plays the selected effect, then the basket's voice.
        Mouse(At(Item("BtnCrBasket1")), false);
        Assert.True(RunUntil(() => Since(mark).Contains("[sound] VoCrInThisBasket1")));
        Assert.Equal("[sound] SfxCrSelected", Since(mark)[0]);
        mark = Host.Log.Count;
        Mouse(At(Item("BtnCrCloud2")), false);
        // Hovering a cloud plays a clip named after its picture item.
        Assert.True(RunUntil(() => Since(mark).Contains("[sound] " + Item("BtnCrCloud2").FindChildItemAt(0).GetName())));

        for (int round = 1; round <= 2; round++)
        {
            for (int c = 1; c <= 4; c++)
            {
                // Only the first drop of round 1 goes to the wrong basket, so the eight drops give
                // the "7 of 8 correct" checked after round 2.
                bool wrong = round == 1 && c == 1;
                mark = Host.Log.Count;
                Drag(Item("BtnCrCloud" + c), At(wrong ? OtherBasket(BasketOf(c)) : BasketOf(c)));
                Assert.Contains(wrong ? "[sound] SfxCrWrong" : "[sound] SfxCrCorrect", Since(mark));
                // Advances one second of game time before the next drag.
                Host.Run(1f);
            }
            // The balloon falling to -700 or lower ends the round. After round 1 it must rise back
            // to -400 or higher, with the clouds visible and the intro ended, before round 2
            // starts.
            Assert.True(RunUntil(() => Item("CrDisplayBaloon1").GetAnchorOffset().y <= -700));
            if (round == 1)
                Assert.True(RunUntil(() => Item("CrDisplayBaloon1").GetAnchorOffset().y >= -400 && Item("BtnCrCloud1").IsVisible()
                    && Host.Log.Contains("[log] intro VO ended")));
        }
        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.True(RunUntil(() => done.IsVisible()));
        Assert.Contains("[log] CM round ends: 7 of 8 correct, mastered True", Host.Log);
        Click(At(done.FindItem("BtnDoneDB")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void APictureMarksTheBasketItIsDroppedOnAndGoesBackToItsCloudWhenDroppedElsewhere()
    {
        // No hover sound: its stop, when the drop's sound cuts it, would move the highlight to the basket first.
        mCr._SelectedSFX = null;
        Assert.True(RunUntil(() => Host.Log.Contains("[log] soundend: VoCrInThisBasket2")));
        // Picks a cloud whose picture belongs to basket 1.
        int c = Enumerable.Range(1, 4).First(n => BasketOf(n).GetName() == "BtnCrBasket1");
        UiItem cloud = Item("BtnCrCloud" + c), home = cloud.GetParentItem(), basket = Item("BtnCrBasket1");
        Drag(cloud, Sky);
        Assert.True(RunUntil(() => cloud.GetParentItem() == home));
        // A picture dropped away from the baskets returns to its own cloud at offset (5, 5).
        Assert.Equal(new Vector2(5, 5), cloud.GetAnchorOffset());

        Drag(cloud, At(basket));
        // Right after the drop, basket 1 shows texture 0 and basket 2 shows texture 2. Basket 1
        // then changes back to texture 2.
        Assert.Same(mCr._BasketTextures[0], basket.GetTexture());
        Assert.Same(mCr._BasketTextures[2], Item("BtnCrBasket2").GetTexture());
        Assert.True(RunUntil(() => basket.GetTexture() == mCr._BasketTextures[2]));
    }

    [Fact]
    public void BackLeavesForTheHubEvenInRandomMode()
    {
        // Random mode is set after the game has started, and Back still loads the hub.
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        Assert.True(RunUntil(() => Host.Log.Contains("[log] intro VO ended")));
        Click(At(GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsAppButtons>().FindItem("XsBtnBack")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }
}
