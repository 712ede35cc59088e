/*
 * Runs one scripted client session against a game server started for it, then checks guardian and
 * store features against the two logs the session leaves. The nested Run fixture builds the whole
 * click script and prefixes it with the sign-in and character-creation steps from WorldTests. It
 * hands the script to PlayerRun.Run and keeps the player's log and the server's log. xUnit builds
 * the fixture once for the class, so every fact reads the same finished run and none of them
 * drives the game. Later steps depend on earlier ones: decomposition's pieces pay for the
 * level-ups and the grade-up, and the HUD and transform summons need guardians that were
 * registered and equipped earlier.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Guardians and the store: one run of a new Lancer that registers a guardian
    /// from its cards, equips and summons it, breaks the other cards into pieces, levels and grades it
    /// up, reads the collection and summons the new guardian from the HUD; then buys in the store; last, summons a
    /// transform guardian whose card it bought there.</summary>
    public class GuardianStoreTests : IClassFixture<GuardianStoreTests.Run>
    {
        /// <summary>
        /// Built once by xUnit and shared by all facts of the class. Its constructor returns only
        /// after the scripted session has quit, so the facts only see complete logs.
        /// </summary>
        public sealed class Run
        {
            /// <summary>
            /// player holds the client's log, including the labels that each screen step dumps;
            /// server holds what the game server logged during this run.
            /// </summary>
            public readonly string player, server;

            /// <summary>
            /// Reusable script fragments. Info ends in a dot so that a method name can follow it
            /// directly. Pick and Buy end in "; " like every full step, so they splice into the
            /// script without separators of their own.
            /// </summary>
            const string Info = "click UIGuardianInfoPage.", Pick = "click UIGuardianBookItem(Clone):UIGuardianBookItem.ClickGuardianItem; wait 5; ",
                Buy = "click ui_buyitem:UIStore_PopupBuyItem.ClickBuyItem; wait 30; ";

            /// <summary>The level-up popup with its count buttons (0: +1, 2: the most), sent and its result closed.</summary>
            static string LevelUp(params int[] buttons) => $"{Info}ClickUpBtn; wait 5; "
                + string.Concat(buttons.Select(b => $"click UIGuardianLevelupPopup.ClickCountBtn {b}; "))
                + "click UIGuardianLevelupPopup.OnClickSendLevelUp; wait 30; click UIDirectionGuardianLevelup.clickSkilp; wait 10; screen; click UiGuardianLevelupResultPopup.OnClickOk; wait 5; ";

            /// <summary>
            /// The scenario order is the step order in one string. Each wait paces the session
            /// before the next click, which targets a window that an earlier step opened.
            /// </summary>
            public Run()
            {
                // Started for this run only and disposed by the using declaration when the
                // constructor ends.
                using var gameServer = PlayerRun.StartServer();
                // Two inventory picks use entry suffixes: #5 for the starting card and #0 for the
                // card bought at the end. The level-up clicked right after the first summon comes
                // before decomposition, so it is tried with no pieces at all. The transform
                // guardian's card is bought, registered and summoned last, after the HUD summon,
                // so that its summon dismisses Guardian 3.
                string jobs =
                    // register: a card from the general tab
                    "click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 3; wait 5; click UIInventory.ClickItem UIInventoryItem(Clone)#5; wait 5; "
                    + "click UIInventoryInfoPage.EquipItem; wait 30; click UIDirectionGuardianRegister.clickSkilp; wait 10; click UIInventoryGuardianRegisterResult.Close; wait 10; click UIInventory.OnClose; wait 5; "
                    // the book: select, equip, auto-equip, auto-summon, sort
                    + $"click UIGame.ClickOpenMenu; click UIMenu.OpenGuardian; wait 10; {Pick}screen; {Info}OnclickEquip; wait 5; {Info}ClickAutoEquip; wait 5; {Info}OnClickAutoSummon; wait 5; "
                    + $"{Info}OpenSortWindow; {Info}clickSortTab 1; wait 5; {Info}CloseSortWindow; screen; "
                    // summon; the level-up with no pieces yet
                    + $"{Info}OnClickSummon; wait 30; click UIDirectionGuardianSummon.clickSkilp; wait 10; screen; {Info}ClickUpBtn; wait 5; screen; wait 45; "
                    // decomposition: a card by the count popup, then the grade's bundle
                    + "click UIGuardianBookManager.ClickTab 2; wait 5; click UIGuardianCardListItem.OnClickItem; wait 5; click UIGuardianDecompositionCountPopup.ClickCountBtn 0; click UIGuardianDecompositionCountPopup.OnClickOk; wait 5; "
                    + "click UIGuardianDecompositionPage.OpenBundleSelectPopup; wait 5; click UIGuardianBundleSelectPopup.OnclickGrade 0; click UIGuardianBundleSelectPopup.OnClickOk; wait 5; screen; "
                    + "click UIGuardianDecompositionPage.OnClickDecompositionBtn; wait 60; click UIDirectionGuardianDecomposition.clickSkilp; wait 10; screen; click UIGuardianDecompositionResult.OnClickOkBtn; wait 5; "
                    // level-up by one and ten, then to the top; grade-up
                    + $"click UIGuardianBookManager.ClickTab 0; wait 5; {Pick}{LevelUp(1, 0, 0, 0, 0, 0)}{LevelUp(2)}"
                    + $"{Info}ClickUpBtn; wait 5; screen; click UIGuardianGradeUpPopup.OnClickGradeUP; wait 30; click UIDirectionGuardianGradeUp.clickSkilp; wait 10; screen; click UIGuardianGradeUpResultPopup.OnClickOk; wait 5; "
                    // collection
                    + "click UIGuardianBookManager.ClickTab 1; wait 5; screen; click UIGuardianCollectionListItem.ClickItem; wait 5; "
                    // the new guardian into the HUD's slot and summoned from there, twice
                    + $"click UIGuardianBookManager.ClickTab 0; wait 5; {Pick}{Info}OnclickEquip; wait 5; click UIGameMenu.Close_Window; wait 10; "
                    + "click uiguardianSlot1:UIGuardianSlot.ClickIcon; wait 30; click uiguardianSlot1:UIGuardianSlot.ClickIcon; wait 5; screen; wait 45; "
                    // the store, by walking up to the village's shop: the day's HP potions, again (past the limit), the second goods, a costume with too few red diamonds; the bag
                    + $"drag UIGame.uiStick 0 -80 50; wait 30; click UIStore.ChangeTab 1; wait 5; click UIStoreItem.ClickItem; wait 5; screen; {Buy}screen; wait 30; "
                    + "click UIStoreItem.ClickItem; wait 5; screen; wait 60; click UIStoreItem(Clone)#1:UIStoreItem.ClickItem; wait 5; screen; click ui_buyitem:UIStore_PopupBuyItem.ClickClose; wait 5; click UIStore.ChangeTab 3; wait 5; click UIStoreItem.ClickItem; wait 5; click UIStore_PopupCostume.ClickOk; wait 5; screen; "
                    + "click UIStore_PopupCostume.ClickCancel; wait 60; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 3; wait 5; screen; click UIInventory.OnClose; wait 5; "
                    // a random box, bought again from its result
                    + $"click UIGame.ClickOpenStore; wait 30; click UIStore.ChangeTab 2; wait 5; click UIStoreItem.ClickItem; wait 5; {Buy}click UIRandomBoxResult.AllClear; wait 30; screen; "
                    + "click UIRandomBoxResult.ReBuy; wait 30; click UIRandomBoxResult.AllClear; wait 30; click UIRandomBoxResult.CloseWindow; wait 5; "
                    // a cash good
                    + $"click UIStore.ChangeTab 0; wait 10; click UIStoreItem.ClickItem; wait 5; screen; {Buy}screen; "
                    // the summoned guardian's skill on a tapped slime
                    + "click UIGameMenu.Close_Window; wait 30; tap Slime; wait 5; click guardianSlot:UISkillSlot.OnClickGuardian; wait 150; "
                    // a transform guardian's card from the store, registered and summoned; its form, an attack in it, its end
                    + "click UIGame.ClickOpenStore; wait 30; click UIStore.ChangeTab 1; wait 5; click storeWindowArray1:UIStoreWindowBase.ChangeCategory 3; wait 5; "
                    + $"click UIStoreItem.ClickItem; wait 5; {Buy}click UIGameMenu.Close_Window; wait 10; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 3; wait 5; "
                    + "click UIInventory.ClickItem UIInventoryItem(Clone)#0; wait 5; click UIInventoryInfoPage.EquipItem; wait 30; click UIDirectionGuardianRegister.clickSkilp; wait 10; "
                    + $"click UIInventoryGuardianRegisterResult.Close; wait 10; click UIInventory.OnClose; wait 5; click UIGame.ClickOpenMenu; click UIMenu.OpenGuardian; wait 10; {Pick}"
                    + $"{Info}OnClickSummon; wait 30; click UIDirectionGuardianSummon.clickSkilp; wait 10; click UIGameMenu.Close_Window; wait 30; "
                    + "click guardianSlot:UISkillSlot.OnClickGuardian; wait 5; click UIGamePad.ClickAttack; wait 45; screen; wait 270; screen; click UIGamePad.ClickAttack; wait 45; quit";
                // Every "; " becomes a line break, so each step here is one line for the client.
                // No click argument may contain "; ". The trailing "\n" ends the last step, quit,
                // which has no separator of its own.
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Guar") + "wait 400\n" + jobs.Replace("; ", "\n") + "\n", null, true, 420);
                // Copied while the server still runs, before the using declaration disposes it.
                server = gameServer.log;
            }
        }

        /// <summary>
        /// The shared Run; facts only read its logs.
        /// </summary>
        readonly Run m_Run;
        public GuardianStoreTests(Run run) { m_Run = run; }

        [Fact]
        public void UsingACardRegistersTheGuardian()
        {
            // The character starts with no guardian, so the registration below comes from the
            // card. The card count goes from 5 to 4 with this use.
            Assert.Contains("guardians: Guar has 0", m_Run.server);
            Assert.Contains("item use: Guar uses Guardian card 1 (4 left), guardian Guardian 1 (1) registered", m_Run.server);
        }

        [Fact]
        public void TheBookListsTheGuardianAndEquipsIt()
        {
            // Any exception text in either log, anywhere in the run, fails this fact, not only
            // text from the book steps.
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            // The +20 stat here matches the +20 that the register result shows in the item tests
            // for the same card.
            Assert.Contains("currSelectEquipItemNameLabel: Lv.1 Guardian 1", m_Run.player);
            Assert.Contains("stat0/value: +20", m_Run.player);
            Assert.Contains("equipBtnLabel: 퀵슬롯해제", m_Run.player);
            Assert.Contains("label_Text: System message 20078", m_Run.player);
        }

        [Fact]
        public void ASummonedGuardianFightsAndTheNextOneDismissesIt()
        {
            // Tickets drop by one per summon: 2 left here, 1 at the HUD summon, 0 at the transform
            // summon. The run therefore starts with three, and the last summon uses the final one.
            Assert.Contains("guardian summon: Guar summons Guardian 1 Lv.1 (2 tickets left)", m_Run.server);
            Assert.Contains("ticketCountLabel: x2", m_Run.player);
            // The HUD slot summons Guardian 3, the guardian that the grade-up produced, and this
            // summon dismisses Guardian 1, which the book had summoned.
            Assert.Contains("guardian summon: Guar summons Guardian 3 Lv.1 (1 tickets left), Guardian 1 dismissed", m_Run.server);
            Assert.Contains("label_Text: System message 5016", m_Run.player);
            // \d+ leaves the object id and the damage open, since the script does not fix them.
            // Only the skill, its id and the target are pinned.
            Assert.Matches(@"skill hit: Guar's Guardian skill 3 \(1003\) hits Slime \(object \d+\) for \d+", m_Run.server);
        }

        [Fact]
        public void LevelUpAndGradeUpFeedPiecesAndRefuseWithoutThem()
        {
            // The only level-up tried without pieces is the one right after the first summon,
            // before decomposition.
            Assert.Contains("label_Text: System message 5014", m_Run.player);
            // Piece budget: decomposition gives 120 pieces, this level-up takes 15 and the jump to
            // Lv.30 takes 95, which leaves 120 - 15 - 95 = 10. That is exactly the 10 pieces the
            // grade-up asks for.
            Assert.Contains("guardian level-up: Guar's Guardian 1 Lv.1 -> Lv.2 (exp 5) for 15 pieces", m_Run.server);
            Assert.Contains("guardian level-up: Guar's Guardian 1 Lv.2 -> Lv.30 (exp 0) for 95 pieces", m_Run.server);
            Assert.Contains("levelupResult/nextLevelLabel: Lv.30", m_Run.player);
            Assert.Contains("pieceNeedCountLabel: 가디언조각 필요 : 10", m_Run.player);
            // The grade-up replaces Guardian 1 with a different guardian, Guardian 3, which is
            // then equipped and summoned from the HUD.
            Assert.Contains("guardian grade-up: Guar's Guardian 1 (grade 1) -> Guardian 3 (grade 2) for 10 pieces and 5000 gold", m_Run.server);
            Assert.Contains("gradeupResult/nextStats0/value: 40", m_Run.player);
        }

        [Fact]
        public void DecompositionBreaksTheCardsIntoPieces()
        {
            // The four cards left after registration give 120 pieces, 30 per card. The popup's
            // forecast, the server and the result popup must all agree on 120.
            Assert.Contains("pieceCountLabel: 120개 획득 가능", m_Run.player);
            Assert.Contains("decomposition: Guar breaks 4 Guardian card 1 into 120 Guardian piece", m_Run.server);
            Assert.Contains("resultPopup/CountLabel: 획득 개수: 120", m_Run.player);
        }

        [Fact]
        public void TheCollectionListsItsSetsWithWhatTheCharacterHolds()
        {
            // Each set title shows held / total. The character holds one guardian of the first
            // set's two and one of the second set's three.
            Assert.Contains("titleLabel: [808080]First friends (1 / 2)[-]", m_Run.player);
            Assert.Contains("[808080]Rising stars (1 / 3)[-]", m_Run.player);
        }

        [Fact]
        public void TheStoreSellsAGoldGoodOnceADay()
        {
            // The HP potion good has a daily limit of one, and this buy uses it up (bought 1 of
            // 1). The Single count at the end checks that the second click on it never reaches the
            // server as a buy.
            Assert.Contains("grid_list/UIStoreItem(Clone)/BuyNumberCountLabel: 일일 한정 1 / 1", m_Run.player);
            Assert.Contains("ui_buyitem/label_Name: HP potion x10", m_Run.player);
            // Gold 15000 -> 14000 for one purchase at 1000.
            Assert.Contains("store buy: Guar buys HP potion x10 x1 for 1000 payt_gold (15000 -> 14000), gives HP potion x10; bought 1 of 1", m_Run.server);
            Assert.Contains("UIMoney_Box/label_gold: 14,000", m_Run.player);
            Assert.Contains("label_Text: System message 6304", m_Run.player);
            // Shown by the #1 entry's popup, which is closed without buying.
            Assert.Contains("ui_buyitem/label_Name: MP potion x10", m_Run.player);   // the list's second goods
            Assert.Contains("ui_popupCostume/nameLabel: Festival costume", m_Run.player);
            // Expected after OK in the costume popup with too few red diamonds; that popup is then
            // cancelled.
            Assert.Contains("label_Text: System message 5002", m_Run.player);
            Assert.Contains("02_UIInventory(Clone)/itemListGrid/UIInventoryItem(Clone)/count: 15", m_Run.player);
            // Only one HP potion buy across the whole server log, although the good was clicked
            // twice.
            Assert.Single(Regex.Matches(m_Run.server, "buys HP potion x10"));
        }

        [Fact]
        public void ARandomBoxShowsWhatItDrewAndIsBoughtAgain()
        {
            // Gold continues from the potion: 14000 - 2000 = 12000. The line is matched only up to
            // its first two items because the box's draw is random.
            Assert.Contains("store buy: Guar buys Supply box x1 for 2000 payt_gold (14000 -> 12000), box 1 gives HP potion, MP potion, ", m_Run.server);
            Assert.Contains("UIRandomBoxResult(Clone)/itemGrid/UIRandomResultIcon(Clone)/nameLabel: MP potion", m_Run.player);
            // Two buys: one from the store's buy popup and one from ReBuy in the result window.
            Assert.Equal(2, Regex.Matches(m_Run.server, "store buy: Guar buys Supply box").Count);
        }

        [Fact]
        public void ACashGoodShowsItsPriceAndEndsUnpaid()
        {
            // The list shows the price in dollars while the buy popup shows 1,200 KRW; both are
            // checked as the client renders them.
            Assert.Contains("grid_list/UIStoreItem(Clone)/label_cost: $0.01", m_Run.player);
            Assert.Contains("ui_buyitem/priceLabel: 1,200 KRW", m_Run.player);
            // The cash purchase never completes, so nothing named Diamond pack reaches the server.
            Assert.DoesNotContain("Diamond pack", m_Run.server);
            // The last red-diamond count the client showed is still 70, so the unpaid cash good
            // changed nothing.
            Assert.Equal("UIMoney_Box/label_cash: 70", Regex.Matches(m_Run.player, @"UIMoney_Box/label_cash: \d+").Last().Value);
        }

        [Fact]
        public void ATransformGuardiansSummonLendsItsFormUntilTheBuffEnds()
        {
            // Matched only up to the opening parenthesis, so the balance before and after this buy
            // is not pinned.
            Assert.Contains("store buy: Guar buys Guardian card 9 x1 for 5000 payt_gold (", m_Run.server);
            // The last ticket goes here, and Guardian 3, still out from the HUD summon, is
            // dismissed.
            Assert.Contains("guardian summon: Guar summons Guardian 9 Lv.1 (0 tickets left), Guardian 3 dismissed", m_Run.server);
            Assert.Contains("guardian form: Guar's Guardian 9 (Guardian skill 9, 1009) puts Guardian 9 form (1009) on Guar for 10 s", m_Run.server);
            // in the form the attack is the guardian's (skill_index_by_transform) and the transform button keeps the
            // form; after the buff the character's own attack
            Assert.Matches(@"skill hit: Guar's Guardian transform skill 64 \(1064\) hits Slime", m_Run.server);
            // The form must end by running out its 10 s, never by a cancel.
            Assert.DoesNotContain("buff cancel", m_Run.server);
            // IndexOf gives -1 when the end is never logged, which fails end > 0.
            int end = m_Run.server.IndexOf("buff ends: Guar's Guardian 9 form (1009)");
            // The search starts at the buff's end, so the Lancer's own attack counts only if it
            // comes after the form is over.
            Assert.True(end > 0 && m_Run.server.IndexOf("skill ready: Guar attacks with Lancer attack", end) > end);
            // the HUD's warning shows the form's buff in the screen during it, and not in the one after
            Assert.Single(Regex.Matches(m_Run.player, "UIDebuffWarnning/warningObj/buffNameLabel: Guardian 9 form"));
        }
    }
}
