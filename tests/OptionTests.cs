using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Options, quit and the HUD's other screens: one run of a new Lancer that
    /// changes a setting on each option tab, opens the HUD's screens, walks the back stack with the back key to
    /// the quit box and quits; then a second start with the same PLAYER_DATA shows the settings kept.</summary>
    public class OptionTests : IClassFixture<OptionTests.Run>
    {
        public sealed class Run
        {
            public readonly string player, again, server;

            public Run()
            {
                using var gameServer = PlayerRun.StartServer();
                string data = Directory.CreateTempSubdirectory("player").FullName;
                string jobs =
                    // job 1: a setting on each tab (graphics, sound, system, account)
                    "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenOption; wait 5; "
                    + "click UIOption_Graphic.SetBaseOption 2; click UIOption_Graphic.SetResolutuionOption 2; click UIOption_Graphic.SetFrameOption 2; "
                    + "click UIOption_Graphic.SetShadowOption; wait 2; screen; "
                    + "click UIOptionManager.OnclickOptionTab 1; wait 2; click UIOption_Sound.ChangeVolume_BGM 0.4; click UIOption_Sound.ClickSoundOff_Effect; screen; "
                    + "click UIOptionManager.OnclickOptionTab 2; wait 2; click UIOption_System.SetHpPotionOption 3; click UIOption_System.SetSleepModeOption 2; "
                    + "click UIOption_System.SetWhisperOption; click UIOption_System.SetGuildInviteOption; wait 2; screen; "
                    + "click UIOptionManager.OnclickOptionTab 3; wait 2; screen; click UIOption_Account.SetGamePushOption; click UIOption_Account.OpenCSPage; "
                    + "click UIOption_Account.OpenAccessTerms; click UIOption_Account.OpenPrivacyPolicy; click UIOption_Account.OpenCafe; screen; "
                    // job 7: the money box and its store, back to the inventory, the menu and the main view; activity, collect, the receive popup, the cafe
                    + "click UIGameMenu.Close_Window; wait 45; click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenInventory; wait 10; screen; "
                    + "click UIMoney_Box.OpenShop; wait 10; screen; key Escape; wait 5; screen; key Escape; wait 5; key Escape; wait 5; "
                    + "click UIActivity.OnOpen; wait 5; screen; click UIActivity.OnClose; wait 5; click UICollect.OnOpen; wait 5; screen; key Escape; wait 5; "
                    + "click UIGame.ClickOpenPopupItemReceive; wait 5; screen; key Escape; wait 5; click UIGame.OnClickNaverCafe; "
                    // job 4: the back key in the main view; then the menu items that are not ready
                    + "key Escape; wait 5; screen; click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenGuild; click UIMenu.OpenBattleField; "
                    + "click UIMenu.OpenRanking; click UIMenu.OpenCollect; click UIMenu.OpenReward; wait 2; screen; quit";
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Opti") + "wait 400\n" + jobs.Replace("; ", "\n") + "\n", data, true, 300);
                // the next start (its tutorial skipped into the world) shows the options kept
                string next = "click UICharacterSelect.ClickSelectCharacter 0; click UICharacterSelect.ClickStart; wait 200; "
                    + "click TutorialManager.OnRecvSkip; wait 30; click TutorialManager.OnRecvFinishTutorial; wait 300; "
                    + "click UIGame.ClickOpenMenu; wait 5; click UIMenu.OpenOption; wait 5; screen; click UIOptionManager.OnclickOptionTab 1; wait 2; screen; "
                    + "click UIOptionManager.OnclickOptionTab 2; wait 2; screen; click UIOptionManager.OnclickOptionTab 3; wait 2; screen; quit";
                again = PlayerRun.Run(SignIn + Connect + next.Replace("; ", "\n") + "\n", data, true, 300);
                server = gameServer.log;
            }
        }

        const string Options = "goMenuRoot/07_UIOption(Clone)/";

        readonly Run m_Run;
        public OptionTests(Run run) { m_Run = run; }

        [Fact]
        public void EachOptionTabChangesASettingThatTheNextStartShowsKept()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.again + m_Run.server);
            foreach (var run in new[] { m_Run.player, m_Run.again })
            {
                Assert.Contains($"{Options}Options0/BaseOptionTabs2/CheckImage/Label: High", run);
                Assert.Contains($"{Options}Options0/ResolutionOptionTabs2/CheckImage/Label: 2560x1440", run);
                Assert.Contains($"{Options}Options0/FrameOptionTabs2/CheckImage/Label: 60fps", run);
                Assert.Contains($"{Options}Options1/label_volume1: 40", run);
                Assert.Contains($"{Options}Options2/HpPotionOptionTabs3/CheckImage/Label: 90%", run);
                Assert.Contains($"{Options}Options2/SleepModeOptionTabs2/CheckImage/Label: 2", run);
                Assert.Contains($"{Options}Options2/WhisperOptionTab/CheckImage/Label: On", run);
            }
            // the shadow and the push switches were on (their defaults), are switched off and stay off
            Assert.Single(Regex.Matches(m_Run.player, "GamePushTab/CheckImage/Label: On"));
            Assert.DoesNotContain("ShadowOptionTab/CheckImage/Label", m_Run.player + m_Run.again);
            Assert.DoesNotContain("GamePushTab/CheckImage/Label", m_Run.again);
            Assert.Contains($"{Options}Options3/AccountLabel: ", m_Run.again);
            // the guild invite switch is not used; the account tab's pages
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Coming soon.", m_Run.player);
            Assert.Contains("OpenURL: http://203.0.113.10/support/consult?gameCode=nowremeert", m_Run.player);
            Assert.Contains("OpenURL: http://admin.example/Policy/Service.html", m_Run.player);
            Assert.Contains("OpenURL: http://admin.example/Policy/Privacy.html", m_Run.player);
        }

        [Fact]
        public void TheBackKeyInTheMainViewOpensTheQuitBox()
        {
            string p = m_Run.player;
            int quit = p.IndexOf("goMenuRoot/UIQuitBox(Clone)/Popup/Label_Text: 종료하시겠습니까?");
            int receive = p.IndexOf("UIPopupReceive(Clone)/titleLabel");
            // the back presses before it closed windows and the popup; the one in the main view opens the quit box
            Assert.DoesNotContain("UIQuitBox", p.Substring(0, receive));
            Assert.True(quit > receive);
            Assert.DoesNotContain("UIPopupReceive(Clone)", p.Substring(quit));
            Assert.Contains("goMenuRoot/UIQuitBox(Clone)/NO_Btn/Label: 취소", p);
        }

        [Fact]
        public void TheHudsOtherScreensOpenAndTheBackKeyWalksBackTheMenus()
        {
            string p = m_Run.player;
            Assert.Contains("goMenuRoot/02_UIInventory(Clone)/UIMoney_Box/label_gold: 20,000", p);
            int store = p.IndexOf("goMenuRoot/05_UIStore(Clone)/UIMoney_Box/label_gold: 20,000");
            Assert.True(store > 0);
            // the back key: the store goes, the inventory that opened it comes back
            Assert.True(p.IndexOf("goMenuRoot/02_UIInventory(Clone)/UIMoney_Box/label_gold: 20,000", store) > store);
            int activity = p.IndexOf("goMenuRoot/18_UIActivity(Clone)/titleLabel: 이벤트");
            Assert.DoesNotContain("05_UIStore(Clone)", p.Substring(activity));
            Assert.DoesNotContain("02_UIInventory(Clone)", p.Substring(activity));
            int collect = p.IndexOf("goMenuRoot/17_UICollect(Clone)/titleLabel: 도감");
            Assert.True(collect > activity);
            int receive = p.IndexOf("goMenuRoot/UIPopupReceive(Clone)/titleLabel: 획득");
            Assert.DoesNotContain("17_UICollect(Clone)", p.Substring(receive));
            Assert.Equal(2, Regex.Matches(p, @"\[GLink\] cafe home").Count);
            // the menu items that are not ready
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Coming soon.", p.Substring(p.IndexOf("UIQuitBox(Clone)")));
        }
    }
}
