/*
 * Checks the story data layer. It reads the shipped XML book into chapters, scenes and actors
 * while merging statuses saved beforehand, splits an action string into a function name and
 * parameters, and looks up an enum member's position by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BookTests : TestGame
    {
        [Fact]
        public void ShippedBookGivesChaptersScenesAndActorsWithSavedStatusWinning()
        {
            // Statuses are saved before a fresh StoryBook is created and read, so the reader has
            // to combine them with what the XML gives; the assertions below show which value wins
            // for each chapter.
            GlobalVariables.SetChapterStatus(2, GlobalEnum.ChapterStatus.FreeToUnlock);
            GlobalVariables.SetChapterStatus(13, GlobalEnum.ChapterStatus.Unlock);
            GlobalVariables.storyBook = new StoryBook();

            Parser.ReadXMLBook();

            var chapters = GlobalVariables.storyBook.listChapter;
            Assert.Equal(15, chapters.Count);
            Assert.Equal(new[] { "scene_01", "scene_02" }, chapters[0].listStoryScene.Select(s => s.nameScene));
            // A scene carries its chapter's name as text, here "1" for the first chapter.
            Assert.Equal("1", chapters[0].listStoryScene[1].nameChapter);
            Assert.Equal(GlobalEnum.ChapterStatus.Unlock, chapters[0].state);
            Assert.Equal(GlobalEnum.ChapterStatus.Lock, chapters[1].state);
            Assert.Equal(GlobalEnum.ChapterStatus.FreeToUnlock, chapters[2].state);
            // A Promotion chapter keeps its XML state and has no scenes.
            Assert.Equal(GlobalEnum.ChapterStatus.Promotion, chapters[13].state);
            Assert.Empty(chapters[13].listStoryScene);
            Assert.Equal(GlobalEnum.ChapterStatus.End, chapters[14].state);
            Assert.True(GlobalVariables.storyBook.dicActorsData["Me"].isAnima2D);
            Assert.Contains("Narator", GlobalVariables.storyBook.dicActorsData.Keys);
        }

        [Theory]
        [InlineData("ChangeClothes_Casual", "ChangeClothes", new[] { "Casual" })]
        [InlineData("ClockSet_3_30", "ClockSet", new[] { "3", "30" })]
        [InlineData("Skip", "Skip", new string[0])]
        public void ActionSplitsNameAndParameters(string text, string name, string[] parameters)
        {
            // The text is split at underscores: "ClockSet_3_30" gives the function "ClockSet" and
            // the parameters "3" and "30".
            var action = new ActionStory(text);

            Assert.Equal(name, action.function);
            Assert.Equal(parameters, action.listParameter);
        }

        [Fact]
        public void EmptyActionHasNoName()
        {
            // An empty string yields a null function name, not an empty one, and an empty
            // parameter list that is not null.
            var action = new ActionStory("");

            Assert.Null(action.function);
            Assert.Empty(action.listParameter);
        }

        [Fact]
        public void EnumTypeIsThePositionOfTheNameAndOnePastTheEndWhenUnknown()
        {
            // "inApp" gives 3, and an unknown name gives 6 instead of throwing.
            Assert.Equal(3, GlobalEnum.GetEnumType("inApp", typeof(GlobalEnum.ChapterStatus)));
            Assert.Equal(6, GlobalEnum.GetEnumType("Nothing", typeof(GlobalEnum.ChapterStatus)));
        }
    }
}
