/*
 * Drives two live players, Alfa and Beta, against one GameServer. Each gets a batch of commands in
 * turn, and the other waits until a given line appears in the log or on screen before acting. The
 * whole exchange runs once in the fixture's constructor, which xUnit shares across the class, and
 * leaves three strings: each player's output and the server log. Later turns depend on state left
 * by earlier ones, such as the party that exists before the HP bars are read and the level gained
 * before PK is turned on. Each fact then searches those strings for the lines one feature should
 * produce.
 */
using System;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Between players: two new users in the village on one GameServer, taking turns
    /// as two people at their terminals would: chat, the target menu, friends, a party, trades.</summary>
    public class PlayersTests : IClassFixture<PlayersTests.Run>
    {
        /// <summary>
        /// Built once; every turn below assumes the state left by the turn before it, so turns
        /// can't be reordered or dropped one by one.
        /// </summary>
        public sealed class Run
        {
            public readonly string a, b, server;

            public Run()
            {
                // Alfa is listed as an admin; the chat turn relies on this for its /item and
                // /notice commands.
                using var gameServer = PlayerRun.StartServer(admins: "Alfa");
                // Both sessions stay open for the whole constructor and are disposed when it
                // returns, after Quit has taken their output.
                using var pa = new PlayerRun.Live();
                using var pb = new PlayerRun.Live();
                // one's commands, then frames until GameServer or its screen shows that they were done
                Action<PlayerRun.Live, string, string, int> turn = (p, commands, done, times) => { p.Type(commands); p.WaitFor(done, gameServer, times); };
                // Click-path prefix for a row of the friend list; each use appends the handler
                // name and its argument, as in ClickSendCancel false.
                const string FriendRow = "click UIFriend_CharacterItem(Clone):UIFriendCharacterItemInfo.";
                // Both players sign in at the same time; the two WaitFor calls below hold back the
                // first turn until the log shows each character started.
                pa.Type(SignIn + Terms + Connect + Create(1, "Alfa") + "wait 400");
                pb.Type(SignIn + Terms + Connect + Create(0, "Beta") + "wait 400");
                pa.WaitFor("start: Alfa", gameServer);
                pb.WaitFor("start: Beta", gameServer);

                // chat: Alfa steps aside and says a line on each channel; Beta reads them
                turn(pa, "wait 300; drag UIGame.uiStick 0 80 20; wait 130; click UIGame.ClickOpenChat; wait 5; click UIChat.ClickTab 0; "
                    + "type UIChat.inputText hello from A; click UIChat.sendBtn; wait 20; type UIChat.inputText damn this slime; click UIChat.sendBtn; wait 20; "
                    + "click UIChat.OpenPopup EmoticonPopup; wait 2; click UIChatPopupEmoticon.ClickEmoticon 970; click UIChat.sendBtn; wait 20; "
                    + "click UIChat.ClickTab 2; type UIChat.inputText hi all; click UIChat.sendBtn; wait 20; type UIChat.inputText again all; click UIChat.sendBtn; wait 20; "
                    + "click UIChat.ClickTab 5; type UIChat.inputText party hi; click UIChat.sendBtn; wait 20; screen; click UIMessageBox.ClickClose; "
                    + "click UIChat.ClickTab 1; type UIChat.inputText /w Beta secret hi; type UIChat.inputText secret hi; click UIChat.sendBtn; wait 20; "
                    + "type UIChat.inputText /w Nobody x; type UIChat.inputText are you there; click UIChat.sendBtn; wait 20; screen; "
                    + "click UIChat.ClickTab 6; wait 2; click UIChat.ClickTab 0; type UIChat.inputText /item 10001 3; click UIChat.sendBtn; wait 10; "
                    + "type UIChat.inputText /notice Server event at noon; click UIChat.sendBtn; wait 30; screen; click UIGameMenu.Close_Window", "sends the notice", 1);
                // the target menu: Beta taps Alfa, asks for its info, whispers back
                turn(pb, "wait 10; screen; tap Alfa; wait 5; screen; click UIPopupTargetInfoMenu.ClickChInfo; wait 5; screen; "
                    + "tap Alfa; wait 5; click UIPopupTargetInfoMenu.ClickWisper; wait 5; type UIChat.inputText thanks A; click UIChat.sendBtn; wait 20; click UIGameMenu.Close_Window",
                    "Beta says \"Alfa thanks A\"", 1);

                // friends: a wrong name, a request cancelled, one refused, one accepted; a point each way; deleted
                turn(pa, "wait 5; screen; click UIGame.ClickOpenMenu; click UIMenu.OpenFriend; wait 10; click UIFriendManager.SendSearchNickName Nobody; wait 20; screen; "
                    + "click UIFriendManager.SendSearchNickName Beta; wait 20; click searchResult:UIFriendCharacterItemInfo.ClickSendRecommendRequest false; wait 10; "
                    + $"click UIFriendManager.ClickTab 2; wait 10; screen; {FriendRow}ClickSendCancel false; wait 20; "
                    + $"click UIFriendManager.ClickTab 3; wait 20; {FriendRow}ClickSendRecommendRequest false; wait 20", "friend request: Alfa -> Beta", 2);
                // Beta refuses from tab 1. Alfa's previous turn sent the request twice, once
                // before the cancel and again from tab 3, which is why that turn waited for the
                // second occurrence.
                turn(pb, $"click UIGame.ClickOpenMenu; click UIMenu.OpenFriend; wait 10; click UIFriendManager.ClickTab 1; wait 10; screen; {FriendRow}ClickSendRefuse false; wait 20",
                    "friend refuse: Beta", 1);
                // This is the third request, so its done text is awaited for the third time; Beta
                // accepts this one.
                turn(pa, "click UIFriendManager.SendSearchNickName Beta; wait 20; click searchResult:UIFriendCharacterItemInfo.ClickSendRecommendRequest false; wait 20",
                    "friend request: Alfa -> Beta", 3);
                turn(pb, $"click UIFriendManager.ClickTab 1; wait 10; {FriendRow}ClickSendAccept false; wait 20; click UIFriendManager.ClickTab 0; wait 10; screen",
                    "friend accept: Beta and Alfa", 1);
                // The point button is clicked twice, yet the checks below expect Beta's coins to
                // go only from 0 to 1.
                turn(pa, $"click UIFriendManager.ClickTab 0; wait 10; screen; {FriendRow}ClickSnedFriendShipSend false; wait 20; {FriendRow}ClickSnedFriendShipSend false; wait 50; screen",
                    "friend point: Alfa gives Beta", 1);
                // Beta takes the point, then deletes the friendship and confirms with Yes, which
                // leaves both players with zero friends.
                turn(pb, $"wait 10; click UIFriendManager.ClickTab 0; wait 10; {FriendRow}ClickSnedFriendShipRecv false; wait 20; screen; "
                    + $"{FriendRow}ClickSendDeleteFriend; wait 5; click UIMessageBox_TwoButton.AnswerYes; wait 20; screen; click UIGameMenu.Close_Window", "friend delete: Beta", 1);

                // a party: oneself refused, an invitation declined, one taken from the target menu; HP bars, leader, recall, go to, kick, leave
                turn(pa, "wait 10; screen; click UIGameMenu.Close_Window; wait 5; click UIPartyHPManager.OnPartyWindow; wait 5; click UIPartyManager.ClickTab 2; "
                    + "type UIPartyManager.inputBox Alfa; click UIPartyManager.OnSearch label; wait 10; screen; type UIPartyManager.inputBox Beta; click UIPartyManager.OnSearch label; wait 10",
                    "party invite: Alfa invites Beta", 1);
                // The first invite, sent by searching for Beta after Alfa's search for itself was
                // refused, is declined here.
                turn(pb, "wait 10; screen; click UIMessageBox_Party.AnswerNo; wait 10", "party answer: Beta declines", 1);
                // The second invite, made from the target menu after tapping Beta, which is why
                // the count is 2.
                turn(pa, "wait 20; screen; click UIGameMenu.Close_Window; wait 10; tap Beta; wait 5; click UIGame.OnParty_Invite; wait 10", "party invite: Alfa invites Beta", 2);
                // Beta joins, walks to NPC task 2001 and attacks a Slime until GameServer logs a
                // hit on Beta; that damage is what puts Beta's HP bar on Alfa's screen below
                // 1,000.
                turn(pb, "wait 5; click UIMessageBox_Party.AnswerYes; wait 30; click CharAnimator.MoveNpcTask 2001 1; wait 150; tap Slime; wait 5; click UIGamePad.ClickAttack; wait 160", "hits Beta for", 1);
                // Alfa screens the party window showing Beta's HP, then entrusts leadership to
                // member1 and confirms.
                turn(pa, "wait 90; screen; click UIPartyHPManager.OnPartyWindow; wait 5; screen; click member1:UIPartyMember.LeaderEntrust; wait 2; click UIMessageBox_TwoButton.AnswerYes; wait 10",
                    "party leader: Alfa hands the party to Beta", 1);
                // As the new leader, Beta first presses recall with no member picked, which
                // produces message 5101 on Beta's screen; it then picks member1 and recalls again.
                turn(pb, "wait 5; click UIPartyHPManager.OnPartyWindow; wait 5; click UIPartyManager.OnPartyMemberRecall; wait 5; screen; "
                    + "click member1:UIPartyMember.ClickItem goChar; click UIPartyManager.OnPartyMemberRecall; wait 5", "party recall: Beta calls Alfa", 1);
                turn(pa, "click UIGameMenu.Close_Window; wait 5; screen; click UIPartyRecallMsgBox.OnClickBtn 1; wait 100", "party recall answer: Alfa goes to Beta", 1);
                // Alfa first runs off with the stick, then reaches Beta again through Beta's point
                // on the world map and the teleport box.
                turn(pa, "drag UIGame.uiStick 0 80 40; wait 100; click UIGame.ClickWorldMap; wait 10; click partyPointParent/UIWorldMapPointItem(Clone):UIWorldMapPointItem.ClickIcon; wait 5; screen; "
                    + "click UIMessageBox_PartyTel.ClickTel; wait 85", "party goto: Alfa goes to Beta", 1);
                // Beta kicks Alfa, which the log records as Alfa being put out, then invites Alfa
                // back by searching its name.
                turn(pb, "click UIGameMenu.Close_Window; wait 5; click UIPartyHPManager.OnPartyWindow; wait 5; click member1:UIPartyMember.Kickmember; wait 2; click UIMessageBox_TwoButton.AnswerYes; wait 30; "
                    + "click UIGameMenu.Close_Window; wait 5; click UIPartyHPManager.OnPartyWindow; wait 5; click UIPartyManager.ClickTab 2; type UIPartyManager.inputBox Alfa; click UIPartyManager.OnSearch label; wait 10", "party invite: Beta invites Alfa", 1);
                // Alfa accepts the new invite and then leaves of its own accord, which gives the
                // second leave line.
                turn(pa, "click UIGameMenu.Close_Window; wait 10; click UIMessageBox_Party.AnswerYes; wait 30; click UIPartyHPManager.OnPartyWindow; wait 5; click UIPartyManager.OnPartyLeave; wait 10",
                    "party leave: Alfa leaves", 1);

                // trades in the village's safe zone: one cancelled, one done
                turn(pb, "wait 10; screen; click UIGameMenu.Close_Window; click CharAnimator.MoveNpcTask 1001 1; wait 150; drag UIGame.uiStick 80 0 15; wait 30", "Beta stop at", 1);
                // Beta had stepped aside after reaching NPC task 1001; Alfa arrives the same way,
                // taps Beta and asks to trade.
                turn(pa, "click UIGameMenu.Close_Window; click CharAnimator.MoveNpcTask 1001 1; wait 150; tap Beta; wait 5; click UIPopupTargetInfoMenu.ClickTrade; wait 10", "trade ask: Alfa asks Beta", 1);
                turn(pb, "wait 5; screen; click UITradeAskBox.OnClickOk; wait 10", "trade open: Alfa and Beta", 1);
                // Alfa presses OK on the diamond counter before entering any amount, which gives
                // message 20030 1, then offers 10.
                turn(pa, "wait 5; click UITrade.ClickRegisterDia; wait 5; click UITrade_CashCounter.ClickPopupCountOkBtn; wait 5; screen; "
                    + "click UITrade_CashCounter.OnchanageValue 10; click UITrade_CashCounter.ClickPopupCountOkBtn; wait 20", "trade diamonds: Alfa offers 10", 1);
                // Beta closes this first trade, and the log must show that nothing moved.
                turn(pb, "wait 5; screen; click UITrade.ClickClose; wait 20", "trade cancel: Beta", 1);
                // The second ask and open, so both done texts are awaited for their second
                // occurrence.
                turn(pa, "wait 5; screen; tap Beta; wait 5; click UIPopupTargetInfoMenu.ClickTrade; wait 10", "trade ask: Alfa asks Beta", 2);
                turn(pb, "wait 5; click UITradeAskBox.OnClickOk; wait 10", "trade open: Alfa and Beta", 2);
                // Alfa sends a chat line and registers 2 of the item from its popup icon. It locks
                // the items, then registers 10 diamonds and locks those. Beta's two confirms then
                // complete the trade.
                turn(pa, "wait 5; type UITradeChat.inputBox Deal; click UITradeChat.SendChat; wait 10; click UIPopupItemIcon(Clone):UIPopupItemIcon.ClickIcon; wait 10; "
                    + "click UIItemPopupInfo.ClickTradeBtn; wait 5; click UITrade_ItemCounter.OnchanageValue 2; click UITrade_ItemCounter.ClickOkBtn; wait 20; click UITrade.ClickLockItem; wait 10; "
                    + "click UITrade.ClickRegisterDia; wait 5; click UITrade_CashCounter.OnchanageValue 10; click UITrade_CashCounter.ClickPopupCountOkBtn; wait 20; click UITrade.ClickLockDia; wait 20",
                    "locks the diamonds", 1);
                turn(pb, "wait 5; screen; click UITrade.ClickConfirmItem; wait 10; click UITrade.ClickConfirmDia; wait 30", "trade complete: Alfa gives Beta", 1);
                // The inventory screens give the diamond totals after the trade; these two batches
                // are typed without waiting for any line.
                pa.Type("wait 10; screen; click UIGame.ClickOpenInventory; wait 10; screen");
                pb.Type("wait 10; screen; click UIGame.ClickOpenInventory; wait 10; screen");

                // PK: below GameData's PK level the window is refused; both go to level 3 on the slimes; Alfa turns PK on
                // and kills Beta outside the safe zone, then taunts it; Beta, back in town, takes its revenge
                const string Slimes = "click CharAnimator.MoveNpcTask 2001 1; wait 150; click UIGame.ClickAutoBtn", Guide = "click UIGame.ClickAutoBtn; wait 30; "
                    + "click UIMessageSmallBox_TwoButton.AnswerNo; wait 2; click UISkillTutorial.Touch; wait 2";
                // Opening PvP at level 2 gives the level 3 refusal checked below. Slimes then
                // sends Alfa to NPC task 2001 and presses the auto button until the log shows
                // level 3.
                turn(pa, "click UIGameMenu.Close_Window; wait 5; click UIGame.OpenPvp; wait 5; screen; " + Slimes, "level up: Alfa level 2 -> 3", 1);
                // Guide presses the auto button again and clears the two prompts, with No and a
                // touch.
                pa.Type(Guide);
                turn(pb, "click UIGameMenu.Close_Window; wait 5; " + Slimes, "level up: Beta level 2 -> 3", 1);
                pb.Type(Guide + "; drag UIGame.uiStick 0 80 20; wait 30");
                // Alfa sets the PK options through the setting tabs; the party and guild member
                // tabs take the logged flag from 2 to 6.
                turn(pa, "wait 100; click UIGame.OpenPvp; wait 10; click UIPvp.OpenOption; wait 5; click UIPvpSetting.ClickPkOnOffTab 0; click UIPvpSetting.ClickCounterAttackTab 0; "
                    + "click UIPvpSetting.ClickTargetUIOnOffTab 0; click UIPvpSetting.ClickPartyMemberTab; wait 5; click UIPvpSetting.ClickGuildMemberTab; wait 5; screen; "
                    + "click UIPvp.OptionOkBtn; click UIPvp.CloseBtn; wait 30", "2 -> 6 (party, guild)", 1);
                // Enumerable.Repeat and string.Concat build one batch of 200 attack clicks, each
                // followed by wait 15.
                pa.Type("tap Beta; wait 2; " + string.Concat(System.Linq.Enumerable.Repeat("click UIGamePad.ClickAttack; wait 15; ", 200)));
                // The kill is awaited on its own, since the attacks were typed as a single batch.
                pa.WaitFor("pk kill: Alfa kills Beta", gameServer, 1, 300);
                // Alfa taunts Beta from its PK list and confirms; the log records the taunt's gold
                // cost.
                turn(pa, "wait 30; click UIGame.OpenPvp; wait 10; screen; click UIPKListItem.ClickTauntBtn; wait 5; click UIPvp.OkTaunt; wait 10", "pk taunt: Alfa taunts Beta", 1);
                // Beta revives in town, takes revenge from its PK list item, then opens chat tab
                // 6, where the taunt notice appears.
                turn(pb, "wait 30; screen; click UIMessageBox_Revival.ClickTownRevival; wait 250; click UIGame.OpenPvp; wait 10; screen; click UIPKListItem.ClickTauntBtn; wait 5; screen; "
                    + "click UIPvp.OkRevenge; wait 250; screen; click UIGame.ClickOpenChat; wait 5; click UIChat.ClickTab 6; wait 2; screen", "pk revenge: Beta goes to Alfa", 1);
                // Beta walks into the field; Alfa's screen no longer shows it
                turn(pb, "click UIGameMenu.Close_Window; wait 5; click CharAnimator.MoveMapTask 2; wait 100", "teleport: Beta to place 2", 1);
                // Alfa's last screen, taken after Beta has teleported to map 2, is the one
                // EachSeesTheOther reads.
                pa.Type("wait 10; screen");
                a = pa.Quit();
                b = pb.Quit();
                server = gameServer.log;
            }
        }

        readonly Run m_Run;
        public PlayersTests(Run run) { m_Run = run; }

        [Fact]
        public void EachSeesTheOther()
        {
            Assert.DoesNotContain("Exception", m_Run.a + m_Run.b + m_Run.server);
            Assert.Contains("/name: Beta", m_Run.a);
            Assert.Contains("/name: Alfa", m_Run.b);
            // Alfa's last screen (its names come before its map's name), once Beta walked into the field
            int last = m_Run.a.LastIndexOf("/mapName: "), before = m_Run.a.LastIndexOf("/mapName: ", last - 1);
            // before is the second-to-last mapName and last is the final one, so the text between
            // them is Alfa's final screen with its names. With mapNames at 5000 and 9000, for
            // example, characters 5000 to 8999 are searched.
            Assert.DoesNotContain("/name: Beta", m_Run.a.Substring(before, last - before));
        }

        [Fact]
        public void ChatLinesReachTheOtherAndTheFilterMasksAWord()
        {
            Assert.Contains("[url=NAME:Alfa]Alfa[/url] : hello from A", m_Run.b);
            // The filter replaces the word damn with a single asterisk and keeps the rest of the
            // line.
            Assert.Contains("[url=NAME:Alfa]Alfa[/url] : * this slime", m_Run.b);
            // Sent on tab 2, whose lines carry a color tag and a channel label before the name.
            Assert.Contains("[ffff00][전체] [url=NAME:Alfa]Alfa[/url] : hi all", m_Run.b);
            Assert.Contains("[From.][url=NAME:Alfa]Alfa[/url]:  secret hi", m_Run.b);
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Nobody is not connected.", m_Run.a);
            Assert.Contains("Popup/Label_Text: System message 20087", m_Run.a);   // party chat with no party
            // a GM's cheats
            Assert.Contains("cheat: Alfa gets 3 HP potion", m_Run.server);
            Assert.Contains("UIIngameMsg/textLabel: Server event at noon", m_Run.b);
        }

        [Fact]
        public void TheTargetMenuOpensOnTheOtherCharacter()
        {
            Assert.Contains("goPopup_Player/goPopup_Name: Alfa", m_Run.b);
            Assert.Contains("label_Text: 준비중입니다", m_Run.b);
            // The whisper sent from the target menu; the log lists both names after to.
            Assert.Contains("chat CT_WISPER: Beta says \"Alfa thanks A\" to Alfa, Beta", m_Run.server);
        }

        [Fact]
        public void AFriendRequestIsAcceptedOnBothSidesThenDeleted()
        {
            Assert.Contains("label_Text: System message 20004", m_Run.a);   // no such name
            Assert.Contains("friend request cancel: Alfa cancels its request to Beta", m_Run.server);
            Assert.Contains("friend refuse: Beta refuses the request of Alfa", m_Run.server);
            // Both sides count one friend once Beta accepts.
            Assert.Contains("20_UIFriend(Clone)/FriendCount/value: 1/30명", m_Run.a);
            Assert.Contains("20_UIFriend(Clone)/FriendCount/value: 1/30명", m_Run.b);
            // Only one point is taken even though Alfa pressed send twice.
            Assert.Contains("friend point: Beta takes Alfa's point, friendship coins 0 -> 1", m_Run.server);
            Assert.Contains("friend delete: Beta and Alfa are no longer friends (0 and 0 friends)", m_Run.server);
        }

        [Fact]
        public void APartyShowsTheMembersHpChangesLeaderRecallsAndIsLeft()
        {
            Assert.Contains("party refused: Alfa invites itself", m_Run.server);
            Assert.Contains("party answer: Beta declines Alfa's invitation", m_Run.server);
            Assert.Contains("party join: Beta joins Alfa's party (Alfa, Beta)", m_Run.server);
            Assert.Contains("UIPartyHPItem(Clone)(Clone)/label_name: Beta", m_Run.a);
            // Beta took a Slime's hits before this screen, so the bar must read from 900 to 999 of
            // 1,000. For example, 962 / 1,000 matches, while a full 1,000 / 1,000 does not.
            Assert.Matches(@"UIPartyHPItem\(Clone\)\(Clone\)/label_hp: 9\d\d / 1,000", m_Run.a);
            Assert.Contains("party leader: Alfa hands the party to Beta", m_Run.server);
            Assert.Contains("label_Text: System message 5101", m_Run.b);   // recall with no one picked
            Assert.Contains("party recall answer: Alfa goes to Beta", m_Run.server);
            Assert.Contains("partyPointParent/UIWorldMapPointItem(Clone)/nameLabel: Beta", m_Run.a);
            Assert.Contains("party goto: Alfa goes to Beta", m_Run.server);
            // A kick is logged as being put out, distinct from the voluntary leave on the next
            // line.
            Assert.Contains("party leave: Alfa is put out by Beta", m_Run.server);
            Assert.Contains("party leave: Alfa leaves", m_Run.server);
        }

        [Fact]
        public void ATradeMovesAnItemAndDiamondsAndACancelledOneNothing()
        {
            Assert.Contains("label_Text: System message 20030 1", m_Run.a);   // no diamonds entered
            Assert.Contains("trade cancel: Beta closes the trade with Alfa; nothing moves", m_Run.server);
            Assert.Contains("UI_Trade(Clone)/tradeChat/textList/textLabel: [1DDB16][From.][url=NAME:Alfa]Alfa[/url]:  Deal", m_Run.b);
            Assert.Contains("UI_Trade(Clone)/itemNameLabel: HP potion", m_Run.b);
            // 10 red diamonds move from Alfa to Beta, 70 -> 60 and 70 -> 80, which are the totals
            // the two inventory screens must show.
            Assert.Contains("trade complete: Alfa gives Beta HP potion x2; Alfa gives Beta 10 red diamonds (70 -> 60, 70 -> 80)", m_Run.server);
            Assert.Contains("02_UIInventory(Clone)/UIMoney_Box/label_cash: 60", m_Run.a);
            Assert.Contains("02_UIInventory(Clone)/UIMoney_Box/label_cash: 80", m_Run.b);
        }

        [Fact]
        public void BelowThePkLevelPkIsRefusedAndWithPkOnOneKillsTheOther()
        {
            // Comes from Alfa's first OpenPvp, before either character reached level 3.
            Assert.Contains("UIMessageBox_NonBtn(Clone)/label_Text: Available from level 3.", m_Run.a);
            Assert.Contains("pk mode: Alfa flag 2 -> 6 (party, guild)", m_Run.server);
            Assert.Matches(@"pk hit: Alfa's .* hits Beta for \d+", m_Run.server);
            Assert.Contains("pk kill: Alfa kills Beta on map 1", m_Run.server);
            // Each character ends up in the other's PK list.
            Assert.Matches(@"UIPKListItem\(Clone\)/nameLabel: Beta", m_Run.a);
            Assert.Matches(@"UIPKListItem\(Clone\)/nameLabel: Alfa", m_Run.b);
        }

        [Fact]
        public void ATauntIsSentAndTheRevengeTakesTheKilledOneToTheKiller()
        {
            Assert.Contains("pk taunt: Alfa taunts Beta for 1000 gold", m_Run.server);
            Assert.Contains("[System] Alfa taunts you.", m_Run.b);
            // The parentheses are escaped, so the pattern matches the literal text.
            Assert.Matches(@"revival: Beta \(town or safe zone\)", m_Run.server);
            Assert.Contains("revengeCostLabel: 10 남은 복수횟수: 3", m_Run.b);
            Assert.Contains("pk revenge: Beta goes to Alfa", m_Run.server);
        }
    }
}
