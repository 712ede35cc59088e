using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Rewards: one run of a new Lancer that kills slimes up to level 3, follows the
    /// skill guide to its reward, claims an achievement and the daily mission with its all-clear bonus,
    /// takes the attendance reward from the window that the event package opens and again from the HUD, uses a wrong and a good coupon and takes the coupon's mail.</summary>
    public class RewardTests : IClassFixture<RewardTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, server;

            const string Touch = "click UISkillTutorial.Touch; wait 2; ", Coupon = "click UIOption_Account.OpenCouponPopup; wait 5; click UIOption_Account_CouponPopup.SendCoupon ";

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                string jobs =
                    // slimes to level 3, whose skill guide is followed to its reward
                    "click CharAnimator.MoveNpcTask 2001 1; wait 150; click UIGame.ClickAutoBtn; wait 600; click UIGame.ClickAutoBtn; wait 30; "
                    + "click UIMessageSmallBox_TwoButton.AnswerYes; wait 5; click UISkillTutorial.OpenMenu; wait 5; click UISkillTutorial.OpenSkill; wait 5; "
                    + string.Concat(Enumerable.Repeat(Touch, 4)) + $"click UISkillTutorial.SkillLevelUp; wait 5; {Touch}click skill:UIActiveSkillItem.activeBtn; wait 5; {Touch}"
                    + "click UISkillTutorial.NextCall; wait 2; " + string.Concat(Enumerable.Repeat(Touch, 4)) + "wait 3; screen; click UISystemGguideReward.Close; wait 5; "
                    // the achievement, the daily mission and its all-clear bonus (twice)
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenAchievement; wait 5; click UIAchievement.ChangeTab 1; wait 5; click UIAchievement.AllRequest; wait 10; screen; click UIGameMenu.Close_Window; wait 5; "
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenQuest; wait 5; click UIQuestTop.ClicTypeTab 1; wait 5; click UIQuestSubMenu.OnClickAllRequest; wait 10; screen; "
                    + "click UIQuestSubMenu.OnClickClearRequest; wait 10; screen; click UIQuestSubMenu.OnClickClearRequest; wait 10; screen; "
                    // the refusal's box waits behind the reward boxes (1.5 s each)
                    + "wait 85; screen; wait 85; screen; wait 85; screen; click UIGameMenu.Close_Window; wait 5; "
                    // the character tab: level 3 reached ("Level up 1"), claimed; its next step waits for level 5
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenAchievement; wait 5; click UIAchievement.ChangeTab 3; wait 5; screen; click UIAchievement.AllRequest; wait 10; screen; click UIGameMenu.Close_Window; wait 5; "
                    // attendance: closing the open event package opens the reward window 3 s later; then again from the HUD
                    + "click UIOpenEventPackage.OnClickClose; wait 200; click UIConnectReward.RewardButtonClick; wait 10; click UIGameMenu.Close_Window; wait 5; "
                    + "click UIGame.ClickOpenConnectReward; wait 10; click UIConnectReward.RewardButtonClick; wait 10; screen; "
                    // the week tab: its day's reward, then again (taken: nothing is sent)
                    + "click UIConnectReward.WeekConnectButtonClick weekFocusObj; wait 5; click UIConnectReward.RewardButtonClick; wait 10; click UIConnectReward.RewardButtonClick; wait 10; click UIGameMenu.Close_Window; wait 5; "
                    // coupons: a wrong one, then a good one; its mail
                    + $"click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenOption; wait 5; click UIOptionManager.OnclickOptionTab 3; wait 5; {Coupon}WRONG1; wait 30; screen; {Coupon}WELCOME2024; wait 30; screen; "
                    + "click UIGameMenu.Close_Window; wait 5; click UIGame.ClickOpenMail; wait 10; screen; click UIMail_Item.ClickRecv; wait 10; screen; quit";
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Rewa") + "wait 400\n" + jobs.Replace("; ", "\n") + "\n", null, true, 300);
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public RewardTests(Run run) { m_Run = run; }

        [Fact]
        public void ALevelUpOpensItsGuideWhoseRewardIsTaken()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            Assert.Contains("system guide: Rewa accepts Guide 1 (1)", m_Run.server);
            Assert.Contains("system guide reward: Rewa Guide 1 (1) gives Gold x500, HP potion x5", m_Run.server);
            Assert.Contains("UISystemGguideReward(Clone)/nameLabel: Guide 1", m_Run.player);
        }

        [Fact]
        public void AnAchievementIsReachedAndClaimed()
        {
            Assert.Contains("achievement complete: Rewa Monster hunter 1 (1)", m_Run.server);
            Assert.Contains("achievement reward: Rewa Monster hunter 1 (1), 50 achievement exp; achievement grade 0 -> 0, 50 exp", m_Run.server);
            Assert.Contains("achievement step: Rewa Monster hunter 2 (1) step 2, 1 / 3", m_Run.server);
            // a level reached counts once, however many times the client counts it; the next level's step starts at 0
            Assert.Contains("UIAchieveListItem(Clone)/countLabel: 3 / 3", m_Run.player);
            Assert.Contains("achievement complete: Rewa Level up 1 (2)", m_Run.server);
            Assert.DoesNotMatch(@"Level up 1 \(2\) [^1]", m_Run.server);
            Assert.Contains("achievement step: Rewa Level up 2 (2) step 2, 0 / 1", m_Run.server);
            Assert.Contains("UIAchieveListItem(Clone)/countLabel: 3 / 5", m_Run.player);
        }

        [Fact]
        public void TheDailyMissionAndItsAllClearBonusAreClaimedOnce()
        {
            Assert.Contains("UIQuestSubItem(Clone)/titleLabel: Daily hunt 2", m_Run.player);
            Assert.Contains("achievement reward: Rewa Daily hunt 1 (5), 50 achievement exp; achievement grade 0 -> 1, 0 exp", m_Run.server);
            Assert.Contains("Grade_Up(Clone)/infoLabel: 1 등급이 되었습니다.", m_Run.player);
            Assert.Single(Regex.Matches(m_Run.server, @"daily all-clear: Rewa \(1 missions\) gets Red diamond x10"));
            Assert.Contains("label_Text: System message 6203", m_Run.player);
        }

        [Fact]
        public void TheAttendanceRewardIsTakenOnce()
        {
            // the window that closing the event package opened took the claim; the HUD's found the day taken
            Assert.DoesNotContain("[Player] click UIOpenEventPackage", m_Run.player);
            Assert.DoesNotContain("[Player] click UIConnectReward", m_Run.player);
            Assert.Single(Regex.Matches(m_Run.server, "attendance: Rewa takes month day 1: Gold x500"));
            Assert.Single(Regex.Matches(m_Run.server, "attendance: Rewa takes week day 1: Gold x1000"));
        }

        [Fact]
        public void AGoodCouponIsMailedAndAWrongOneRefused()
        {
            Assert.Contains("UIMessageBox(Clone)/Popup/Label_Text: This coupon code is not valid.", m_Run.player);
            Assert.Contains("mail: Rewa gets mail 1 from Coupon: Red diamond x50", m_Run.server);
        }

        [Fact]
        public void TheMailsItemIsReceived()
        {
            Assert.Contains("mail receive: Rewa takes Red diamond x50; 0 mails left", m_Run.server);
            Assert.Contains("UIPopupReceive(Clone)/itemListGrid/UIPopupItemIcon(Clone)/nameLabel: Red diamond", m_Run.player);
        }
    }
}
