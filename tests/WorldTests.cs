/*
 * Player input scripts shared across tests, and one end-to-end world test. A script is
 * newline-separated commands: wait n, screen, quit, click Class.Method with an optional argument,
 * and type Class.field text. Scripts are concatenated to build a run; StartCheckTests imports them
 * with using static. The test runs two Players on one data directory against one server, so the
 * second reuses the account the first made.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Anonymous login; the long first wait gets past the Logo and the Patcher.
        /// </summary>
        internal const string SignIn = "wait 450\nclick UIServerSelect_mobile.OnClickLoginAnonymous\nwait 90\n";
        /// <summary>
        /// Only an account's first sign-in needs the terms; the second run leaves them out and
        /// asserts that UIAccessTerms never shows.
        /// </summary>
        internal const string Terms = "click UIAccessTerms.infoToggle\nclick UIAccessTerms.OnClickPersonalInfoAgree\n"
            + "click UIAccessTerms.serviceToggle\nclick UIAccessTerms.OnClickGameServiceAgree\nwait 2\nclick UIAccessTerms.OnClickAllAgree\nwait 60\n";
        internal const string Connect = "click UIServerSelect_mobile.ClickConnect\nwait 150\n";
        /// <summary>
        /// Opens the menu, the options and its tab 3; the caller then clicks GotoCharSelect or
        /// LogOut.
        /// </summary>
        internal const string ToCharSelect = "click UIGame.ClickOpenMenu\nwait 5\nclick UIMenu.OpenOption\nwait 5\n"
            + "click UIOptionManager.OnclickOptionTab 3\nwait 2\n";

        /// <summary>
        /// charType picks the class button; the name is typed into the box and confirmed before
        /// createNewCharacter.
        /// </summary>
        internal static string Create(int charType, string name)
            => $"click UI_CharSelectScene.OnClickCreatePage\nwait 5\nclick UI_CharCreate.ClickCharType {charType}\n"
             + "click UI_CharSelectScene.OnClickCostumePage\nwait 5\nclick UI_CharCostume.openNickNameWindow\n"
             + $"type UI_CharCostume.inputBox {name}\nclick UI_CharCostume.ChangeNickName inputBox\nclick UI_CharCostume.createNewCharacter\n";

        /// <summary>A new user goes from the logo into the world with a new character, back to
        /// character select and out again; a second run signs in again, enters with the character
        /// made in the first, deletes the other and then that one, and start has nothing to enter
        /// with.</summary>
        [Fact]
        public void NewUserIntoTheWorldThenBackWithTheSameAccount()
        {
            string data = Directory.CreateTempSubdirectory("player").FullName;
            using var server = PlayerRun.StartServer();
            // "ab" is too short, so the name-length message is asserted; Hero1 is then typed into
            // the same box and the character is created.
            string first = PlayerRun.Run(SignIn + Terms + Connect
                + Create(1, "ab") + "wait 2\nscreen\n"
                + "type UI_CharCostume.inputBox Hero1\nclick UI_CharCostume.ChangeNickName inputBox\nclick UI_CharCostume.createNewCharacter\nwait 400\nscreen\n"
                + ToCharSelect + "click UIOption_Account.GotoCharSelect\nwait 200\n"
                + Create(0, "Hero2") + "wait 400\n" + ToCharSelect + "click UIOption_Account.LogOut\nwait 200\nquit\n", data, true, 300);
            Assert.DoesNotContain("Exception", first);
            Assert.Contains("msgText: 캐릭터 명은 한글3자 영문4자 이상 입력해야 합니다.", first);
            Assert.Contains("[Player] scene loaded: town_village", first);
            Assert.Contains("ObjectInfoItem2(Clone)/name: Hero1", first);
            Assert.Contains("UIPlayerInfo/userLevelLabel: Lv.1", first);
            // After LogOut the run must end on ServerSelect_mobile, with nothing after it but the
            // quit.
            Assert.EndsWith("[Player] scene loaded: ServerSelect_mobile\n[Player] quit\n", first);

            // Sign-in without Terms, since the account has already agreed.
            string second = PlayerRun.Run(SignIn + Connect + "screen\n"
                + "click UICharacterSelect.ClickSelectCharacter 0\nclick UICharacterSelect.ClickStart\nwait 300\nscreen\n"
                + ToCharSelect + "click UIOption_Account.GotoCharSelect\nwait 200\n"
                + "click UICharacterSelect.ClickSelectCharacter 1\nclick UICharacterSelect.ClickCharacterDelete\nclick UICharacterSelect.ClickDeleteOK\nwait 60\nscreen\n"
                // the last character deleted too, start has no character to enter with
                + "click UICharacterSelect.ClickSelectCharacter 0\nclick UICharacterSelect.ClickCharacterDelete\nclick UICharacterSelect.ClickDeleteOK\nwait 60\n"
                + "click UICharacterSelect.ClickStart\nwait 30\nscreen\nquit\n", data, true, 300);
            Assert.DoesNotContain("Exception", second);
            Assert.DoesNotContain("UIAccessTerms", second);
            // Three parts mean exactly two CharSelect loads. parts[1] holds the first selection
            // screen and the world, and parts[2] holds everything after the return.
            var parts = second.Split("[Player] scene loaded: CharSelect_New2");
            Assert.Equal(3, parts.Length);
            // Slot 1 is Hero2 and entering slot 0 shows Hero1 in the world, so slot 0 held the
            // first run's character.
            Assert.Contains("selectBtnSlot/1/name_Label: Hero2", parts[1]);
            Assert.Contains("ObjectInfoItem2(Clone)/name: Hero1", parts[1]);
            Assert.Contains("selectBtnSlot/0/name_Label: Hero1", parts[2]);
            Assert.DoesNotContain("Hero2", parts[2]);
            // Hero1's label shows exactly once after the return: the screen taken after Hero2's
            // deletion. The final screen, after both are deleted, shows neither.
            Assert.Equal(1, parts[2].Split("name_Label: Hero1").Length - 1);
        }
    }
}
