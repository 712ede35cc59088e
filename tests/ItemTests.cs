/*
 * Drives one long client session through the inventory, selling, bag expansion, the blacksmith
 * tabs, crafting, the event exchange and item use. It then creates a second character, and the
 * facts check the resulting client and server logs. As in the guardian tests, the nested Run
 * fixture builds the script once for the class, runs it against a server it starts, and keeps both
 * logs. It also cuts the player's log into per-screen pieces so that a fact can require several
 * labels on the same screen. The step comments are numbered by job, not by run order, because
 * spent gold and red diamonds make later repeats fail on purpose.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.WorldTests;

namespace Tests
{
    /// <summary>Items: one run of a new Lancer through the item jobs, then a new Gunner wears its own weapon. Use goes last: its
    /// supply box draws at random (a scroll, a Maphr or a gold), so nothing after it counts on the draw.</summary>
    public class ItemTests : IClassFixture<ItemTests.Run>
    {
        /// <summary>
        /// Built once by xUnit and shared by every fact; the constructor returns only after the
        /// session has quit.
        /// </summary>
        public sealed class Run
        {
            public readonly string player, server;
            /// <summary>
            /// The player log cut at every line break that is not followed by a [screen] line. Each
            /// piece is therefore one step line plus the screen lines that it produced.
            /// </summary>
            public readonly string[] screens;

            /// <summary>The n-th entry of a blacksmith tab's grid, as its instantiation names it.</summary>
            static string S(int n) => "UIBlackSmith_Item" + string.Concat(Enumerable.Repeat("(Clone)", n));

            /// <summary>
            /// Prefixes that each use completes. Lv and Tab are followed by a method name or tab
            /// index. Bag is used bare or followed by an #n entry suffix.
            /// </summary>
            const string Lv = "click UIBlackSmith_Levelup.", Tab = "click UIBlackSmith.ClickTab ", Bag = "click UIInventory.ClickItem UIInventoryItem(Clone)";
            /// <summary>
            /// Reroll confirms the change, skips the effect, dumps that screen and closes it. It
            /// follows both option-change requests, so each reroll leaves one popupOptionEffect
            /// screen for the count in the blacksmith fact.
            /// </summary>
            const string Opt = "UIBlackSmith_OptionChange.", Reroll = "click UIMessageBox_TwoButton.AnswerYes; wait 30; click UIBlackSmith_PopupOptionEffect.SkipDirection; wait 2; screen; click UIBlackSmith_PopupOptionEffect.OnClickConfirmBtn; ";

            /// <summary>A tab's first item picked opens its system guide (GameServer gives its reward as it starts): the skip
            /// prompt's No, then a tap on the guide's last line closes it.</summary>
            static string SkipGuide(string tutorial) => $"click UIMessageSmallBox_TwoButton.AnswerNo; wait 2; click {tutorial}.Touch; wait 2; ";

            /// <summary>A level-up of the source with floatstones (count button 0: one, 2: as many as it takes).</summary>
            static string LevelUp(int source, int stone, int count) => $"{Lv}AddSourceItem {S(source)}; wait 2; {Lv}OpenPopupCount {S(stone)}; {Lv}ClickCountBtn {count}; "
                + $"{Lv}ChangeStoneInput; {Lv}Confirm_StoneCount; {Lv}OnLevelUpClick; wait 2; click UIBlackSmithEffect.EndLevelupAnim; wait 60; ";

            /// <summary>
            /// The use step comes last among the Lancer's jobs because the supply box's random draw
            /// would change the bag for any job after it. The Gunner comes after that, but it is a
            /// new character, so the draw cannot reach it.
            /// </summary>
            public Run()
            {
                // Started for this run only; the server field is copied from its log before the
                // using declaration disposes it.
                using var gameServer = PlayerRun.StartServer();
                // The first level-up is sent with a source and no stones, which makes it the
                // refused attempt. The next step adds stones to the source that is still selected.
                // LevelUp(1, 6, 2) uses count button 2, which takes as many stones as needed, to
                // reach level 40 in one request. Each blacksmith refusal is followed by a 45-wait
                // before the real request.
                string jobs =
                    // 1. inventory: the bag, money and stats; the general tab's first item before and after sorting
                    $"click UIGame.ClickOpenInventory; wait 10; click UIInventory_Status.ClickStatus; click UIInventory.ClickTab 3; wait 5; {Bag}; wait 5; screen; "
                    + $"click UIInventory.ClickSort; wait 5; click UIInvenSort.OnClickDesc; click UIInvenSort.ClickClose; wait 5; {Bag}; wait 5; screen; "
                    // 2. equip the best weapon, auto-equip, the weapon stays on (6303), the armor comes off
                    + $"click UIInventory.ClickTab 0; wait 5; {Bag}; wait 5; click UIInventoryInfoPage.EquipItem; wait 10; screen; click UIInventory.ClickAutoEquip; wait 10; "
                    + "click UIInventory.OpenItemInfoSource UIInventoryItem(Clone); wait 5; click UIItemInfoSource.EquipItem; wait 5; screen; "
                    + "click UIInventory.ClickTab 1; wait 5; click UIInventory.OpenItemInfoSource UIInventoryItem(Clone); wait 5; click UIItemInfoSource.EquipItem; wait 45; screen; "
                    // 4. sell one HP potion (count button 5: none, 0: one); bulk: the armor tab's grade N, then a worn weapon (6302) and nothing picked
                    + $"click UIInventory.ClickTab 3; wait 5; {Bag}; wait 5; click UIInventoryInfoPage.OpenSellPopup; wait 5; click UIInvenSellItem.ClickCountBtn 5; click UIInvenSellItem.ClickCountBtn 0; wait 2; screen; "
                    + "click UIInvenSellItem.ClickSellOK; wait 10; click UIInventory.ClickTab 1; wait 5; click UIInventory.OpenBundelSellPopup; wait 5; click UIInventoryBundleSellPage.OnClickRankN; wait 5; screen; "
                    + $"click UIInventoryBundleSellPage.Request_SellItemList; wait 10; click UIInventory.ClickTab 0; wait 5; click UIInventory.OpenBundelSellPopup; wait 5; {Bag}; wait 2; "
                    + "click UIInventoryBundleSellPage.Request_SellItemList; wait 10; screen; wait 45; "
                    // 5. expand (too few red diamonds once the option changes spent them: below)
                    + "click UIInventory.ClickExtend; wait 5; screen; click UIMessageBox_Money.AnswerYes; wait 10; screen; click UIInventory.OnClose; wait 10; "
                    // 6. blacksmith: three Lancer weapons +1 to level 15 (the first without materials once), the +6 to 40 ...
                    + $"click UIGame.ClickOpenMenu; wait 10; click UIMenu.OpenBlackSmith; wait 30; {Lv}AddSourceItem {S(3)}; wait 2; {Lv}OnLevelUpClick; wait 2; screen; wait 45; "
                    + $"{Lv}OpenPopupCount {S(5)}; {Lv}ClickCountBtn 0; {Lv}ChangeStoneInput; {Lv}Confirm_StoneCount; {Lv}OnLevelUpClick; wait 2; click UIBlackSmithEffect.EndLevelupAnim; wait 60; "
                    + $"{Lv}OnCloseResult; {LevelUp(3, 5, 0)}{Lv}OnCloseResult; {LevelUp(3, 5, 0)}{Lv}OnCloseResult; {LevelUp(1, 6, 2)}screen; {Lv}OnCloseResult; "
                    // ... enchant it (no scroll once), promote a +1 (no stone once), compose the other two (only the main item picked once), again with none picked
                    + $"{Tab}1; wait 5; click UIBlackSmith_Enchant.AddSourceItem {S(1)}; wait 2; click UIBlackSmith_Enchant.OnEnchant_Request; wait 2; screen; wait 45; "
                    + $"click UIBlackSmith_Enchant.AddResourceItem {S(1)}; wait 2; click UIBlackSmith_Enchant.OnEnchant_Request; wait 30; click UIDirectionEnchant.clickSkilp; wait 10; screen; click UIBlackSmith_Enchant.OnCloseResult; "
                    + $"{Tab}2; wait 5; click UIBlackSmith_Promotion.AddSourceItem {S(1)}; wait 5; {SkipGuide("UIItemGradeupTutorial")}click UIBlackSmith_Promotion.OnPromotion_Request; wait 2; screen; wait 45; "
                    + $"click UIBlackSmith_Promotion.AddResourceItem {S(1)}; wait 2; click UIBlackSmith_Promotion.OnPromotion_Request; wait 30; click UIDirectionPromotion.clickSkilp; wait 10; screen; click UIBlackSmith_Promotion.OnCloseResult; "
                    + $"{Tab}3; wait 5; click UIBlackSmith_Compose.AddSourceItem {S(1)}; wait 5; {SkipGuide("UIItemComposeTutorial")}click UIBlackSmith_Compose.OnRequest_Compose; wait 2; screen; wait 45; "
                    + $"click UIBlackSmith_Compose.AddResourceItem {S(1)}; wait 2; click UIBlackSmith_Compose.OnRequest_Compose; wait 30; "
                    + "click UIDirectionCompose.clickSkilp; wait 10; screen; click UIBlackSmith_Compose.OnCloseResult; click UIBlackSmith_Compose.OnRequest_Compose; wait 2; screen; wait 45; "
                    // ... a +2's options: one with no slot chosen, then all, then the first; transcend (no stone once) and skill-up the +6, each again once the gold is short
                    + $"{Tab}4; wait 5; click {Opt}AddSourceItem {S(2)}; wait 5; {SkipGuide("UIItemOptionChanageTutorial")}click {Opt}OnRequest_OptionChange_Select; wait 2; screen; wait 45; click {Opt}OnRequest_OptionChange_All; wait 2; {Reroll}"
                    + $"click {Opt}OnSelectSlot 1; click {Opt}OnRequest_OptionChange_Select; wait 2; {Reroll}"
                    + $"{Tab}5; wait 5; click UIBlackSmith_Transcend.AddSourceItem {S(1)}; wait 2; click UIBlackSmith_Transcend.OnRequest_Transcend; wait 2; screen; wait 45; "
                    + $"click UIBlackSmith_Transcend.AddResourceItem {S(1)}; wait 2; click UIBlackSmith_Transcend.OnRequest_Transcend; wait 30; "
                    + "click UIDirectionTranscend.clickSkilp; wait 10; screen; click UIBlackSmith_Transcend.OnCloseResult; click UIBlackSmith_Transcend.OnRequest_Transcend; wait 2; screen; wait 45; "
                    + $"{Tab}6; wait 5; click UIBlackSmith_SkillUp.AddSourceItem {S(1)}; wait 2; click UIBlackSmith_SkillUp.AddResourceItem {S(1)}; wait 2; click UIBlackSmith_SkillUp.SkillUp_Request; wait 30; "
                    + "click UIDirectionSkillup.clickSkilp; wait 10; screen; click UIBlackSmith_SkillUp.SkillUp_Request; wait 2; screen; wait 45; click UIBlackSmith.OnClose; wait 10; "
                    // 7. craft: a weapon without its materials, then an HP potion; the event exchange's box and red diamond
                    + "click UIGame.ClickOpenMenu; wait 10; click UIMenu.OpenItemCraft; wait 10; click UIItemCraft.ClickItem 1; wait 2; click UIItemCraft.RequestCreate_One; wait 2; screen; wait 45; "
                    + "click UIItemCraft.ClickItem 2; wait 2; click UIItemCraft.RequestCreate_One; wait 65; screen; click UIItemCraft.OnClickResultOkBtn; wait 5; click UIGameMenu.Close_Window; wait 10; "
                    + "click UIGame.ClickOpenConnectReward; wait 10; click UIConnectReward.ClickChangeEventBtn; wait 10; screen; click UIChanageEvent.ChangeBox 3; wait 30; click UIChanageEvent.ChangeBox 4; wait 30; screen; "
                    // 5. expanding again with too few red diamonds; 3. use: an event token (nothing to use), the guardian card, a supply box
                    + "click UIConnectReward.ConnectRewardExit; wait 10; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickExtend; wait 5; click UIMessageBox_Money.AnswerYes; wait 10; screen; click UIMessageBox_TwoButton.AnswerNo; "
                    + $"click UIInventory.ClickTab 3; wait 5; {Bag}#6; wait 5; click UIInventoryInfoPage.EquipItem; wait 10; "
                    + $"{Bag}#5; wait 5; click UIInventoryInfoPage.EquipItem; wait 30; click UIDirectionGuardianRegister.clickSkilp; wait 10; screen; click UIInventoryGuardianRegisterResult.Close; wait 10; "
                    + $"{Bag}#4; wait 5; click UIInventoryInfoPage.EquipItem; wait 30; click UIRandomBoxResult.AllClear; wait 60; screen; "
                    // 2. a new Gunner wears a weapon of its own class
                    + $"click UIRandomBoxResult.CloseWindow; wait 10; click UIInventory.OnClose; wait 10; {ToCharSelect}click UIOption_Account.GotoCharSelect; wait 200; "
                    + $"{Create(3, "Gunr")}wait 400; click UIGame.ClickOpenInventory; wait 10; click UIInventory.ClickTab 0; wait 5; {Bag}; wait 5; click UIInventoryInfoPage.EquipItem; wait 10; screen; quit";
                // Every fragment above must end in "; " to stay a separate line once the
                // separators are replaced. The closing "\n" ends the final quit.
                player = PlayerRun.Run(SignIn + Terms + Connect + Create(1, "Itma") + "wait 400\n" + jobs.Replace("; ", "\n") + "\n", null, true, 400);
                server = gameServer.log;
                // each piece: a line that is not a screen line and the screen lines after it
                screens = Regex.Split(player, @"\n(?!\[screen\])");
            }

            /// <summary>Whether one screen showed all these labels.</summary>
            public bool Shown(params string[] labels) => screens.Any(s => labels.All(s.Contains));
        }

        readonly Run m_Run;
        public ItemTests(Run run) { m_Run = run; }

        [Fact]
        public void TheInventoryShowsTheBagAndMoneyAndSortingReordersATab()
        {
            Assert.DoesNotContain("Exception", m_Run.player + m_Run.server);
            // The first screen, before any sale or expansion: 22 of 100 slots, 20,000 gold, 70 red
            // and 50 free diamonds, and Event token 4 as the general tab's first item.
            Assert.True(m_Run.Shown("label_invenCount: 22 / 100", "UIMoney_Box/label_gold: 20,000", "UIMoney_Box/label_cash: 70", "UIMoney_Box/label_freeCash: 50",
                "_uiStatus/label_Name_Level: Lv.1 Itma [랜서]", "itemInfoPage/itemName: [FFFFFF]Event token 4[-]"));
            // After the descending sort, HP potion is the first item and its stack shows 5.
            Assert.True(m_Run.Shown("itemInfoPage/itemName: [FFFFFF]HP potion[-]", "itemListGrid/UIInventoryItem(Clone)/count: 5"));
            // This compares first occurrences, so the Event token screen, before sorting, must
            // come before any HP potion name in the log.
            Assert.True(m_Run.player.IndexOf("Event token 4[-]") < m_Run.player.IndexOf("HP potion[-]"));
        }

        [Fact]
        public void EquippingChangesTheStatsAndAWeaponStaysOn()
        {
            // The +6 raises physical damage 100 -> 400 and critical chance 500 -> 1100. The
            // Gunner's own +6 below gives the same jump in magic damage.
            Assert.Contains("item move: Itma equips Lancer weapon +6 in slot 1; A_PHYSICAL_DMG 100 -> 400, A_CRITICAL_PROB 500 -> 1100", m_Run.server);
            Assert.Contains("item move: Gunr equips Gunner weapon +6 in slot 1; A_MAGIC_DMG 100 -> 400, A_CRITICAL_PROB 500 -> 1100", m_Run.server);
            // Checked on the screen right after the equip: the status pane already shows 400.
            Assert.True(m_Run.Shown("_uiStatus/label_physical_attack: 400", "_uiStatus/label_BattlePoint: 17,950", "EquipSlots0/UIInventoryItem(Clone)/level: Lv.1"));
            Assert.Contains("item move: Itma equips Armor armor +1 in slot 3; A_PHYSICAL_AC 50 -> 70", m_Run.server);
            // The info source of the worn +6 refuses to take the weapon off.
            Assert.True(m_Run.Shown("itemInfoSource/itemName: [FF3E3E]Lancer weapon +6[-]", "label_Text: A weapon cannot be taken off."));
            // The armor goes back to bag slot 10, and its 20 physical defence is lost again (70 ->
            // 50).
            Assert.Contains("item move: Itma takes off Armor armor +1 into bag slot 10; A_PHYSICAL_AC 70 -> 50", m_Run.server);
        }

        [Fact]
        public void UsingRegistersTheGuardianAndOpensTheSupplyBox()
        {
            // The event token, entry #6, is used first and has no use, so the server refuses it.
            Assert.Contains("item use refused: Itma has no usable item", m_Run.server);
            // The card goes from 5 to 4, the same as in the guardian run.
            Assert.Contains("item use: Itma uses Guardian card 1 (4 left), guardian Guardian 1 (1) registered", m_Run.server);
            Assert.Contains("guardinRegisterResult/currSelectEquipItemStatTitleArray0/value: +20", m_Run.player);
            // The exchange raised the Supply box count to 2, so this use leaves 1. The draw after
            // the two fixed items is random and is not matched.
            Assert.Contains("item use: Itma uses Supply box (1 left), box 1 gives HP potion, MP potion, ", m_Run.server);
            Assert.True(m_Run.Shown("UIRandomBoxResult(Clone)/itemGrid/UIRandomResultIcon(Clone)/nameLabel: HP potion", "UIRandomResultIcon(Clone)/nameLabel: MP potion"));
        }

        [Fact]
        public void SellingOneAndABundleRaisesTheGold()
        {
            // The price for the single potion chosen with count button 5 and then 0.
            Assert.True(m_Run.Shown("itemInfoPage/itemName: [FFFFFF]HP potion[-]", "_uiPopupSell/labe_sellprice: 10"));
            // Gold rises by 10 per sale: 20000 -> 20010 here, then 20010 -> 20020 for the armor
            // bundle.
            Assert.Contains("item sell: Itma sells HP potion x1 for 10; gold 20000 -> 20010", m_Run.server);
            Assert.True(m_Run.Shown("_uiBundleSellPage/label_SellCost: 10", "UIMoney_Box/label_gold: 20,010"));
            Assert.Contains("item sell: Itma sells Armor armor +1 x1 for 10; gold 20010 -> 20020", m_Run.server);
            // The worn weapon picked for the second bundle is refused by the window, and gold
            // stays at 20,020.
            Assert.True(m_Run.Shown("label_Text: Worn items cannot be sold.", "UIMoney_Box/label_gold: 20,020"));
            // Exactly two sales in the whole server log: the refused bundle never reached it.
            Assert.Equal(2, Regex.Matches(m_Run.server, "item sell:").Count);
        }

        [Fact]
        public void ExpandingGrowsTheBagUntilTheRedDiamondsRunOut()
        {
            Assert.Contains("UIMessageBox_Money(Clone)/Popup/Label_Text: Add 10 inventory slots?", m_Run.player);
            // Red diamonds: 70 -> 60 for ten slots. The two option changes then cost 40 and 20,
            // which leaves 0. The exchange adds 1, which is still short of 10, so the second
            // expansion shows the not-enough prompt and only one extend is logged.
            Assert.Contains("inventory extend: Itma bag 100 -> 110, red diamonds 70 -> 60", m_Run.server);
            Assert.True(m_Run.Shown("label_invenCount: 21 / 110", "UIMoney_Box/label_cash: 60"));
            Assert.Contains("Label_Text: Not enough red diamonds. Go to the store?", m_Run.player);
            Assert.Single(Regex.Matches(m_Run.server, "inventory extend:"));
        }

        [Fact]
        public void TheBlacksmithsTabsChangeItemsAndRefuseOnce()
        {
            // The first +1 level-up, sent without stones, is refused.
            Assert.True(m_Run.Shown("_uiLevelup/label_src_name: Lancer weapon +1", "label_Text: Not enough materials."));
            // Three level-ups share this exact line, so the count of 3 checks that each +1 went
            // from 1 to 15 on one stone.
            Assert.Equal(3, Regex.Matches(m_Run.server, @"item level-up: Itma's Lancer weapon \+1 level 1 -> 15 \(exp 0\), 1 materials").Count);
            // The sales left 20020 gold and this step leaves 19320 after 400, so 300 went between
            // them. Later steps: enchant -500 = 18820 and transcend -10000 = 8820, so promotion
            // and compose took no gold. Skill-up -5000 leaves 3820, too little for a second
            // transcend (10000) or a second skill-up (5000).
            Assert.Contains("item level-up: Itma's Lancer weapon +6 level 1 -> 40 (exp 0), 4 materials, gold -400 = 19320", m_Run.server);
            Assert.True(m_Run.Shown("_uiLevelup/label_result_name: Lancer weapon +6", "_uiLevelup/label_result_next_level: 40"));
            // The enchant request sent with no scroll.
            Assert.True(m_Run.Shown("_uiEnchant/label_src_name: Lancer weapon +6", "label_Text: System message 6004"));
            Assert.Contains("enchant success: Itma's Lancer weapon +6 +0 -> +1 (chance 100%), 1 scrolls, gold -500 = 18820", m_Run.server);
            Assert.True(m_Run.Shown("_uiEnchant/label_result_state: 강화성공", "_uiEnchant/label_current_EnchantLv: 1"));
            Assert.True(m_Run.Shown("_uiPromo/label_src_name: Lancer weapon +1", "label_Text: Not enough materials."));
            Assert.Contains("promotion: Itma's Lancer weapon +1 -> Lancer weapon +2 (grade 2; ", m_Run.server);
            Assert.True(m_Run.Shown("_uiPromo/label_result_name: Lancer weapon +2"));
            // with only the main item picked the window refuses and sends nothing
            Assert.True(m_Run.Shown("_uiCompose/label_src_name: Lancer weapon +1", "label_Text: Not enough materials."));
            Assert.DoesNotContain("compose refused", m_Run.server);
            Assert.Contains("compose: Itma's Lancer weapon +1 + Lancer weapon +1 -> Lancer weapon +2 (grade 2; ", m_Run.server);
            // After a successful compose, the second request, with nothing picked, is refused in
            // the window.
            Assert.True(m_Run.Shown("_uiCompose/label_result_name: Lancer weapon +2", "label_Text: Not enough materials."));
            Assert.True(m_Run.Shown("_uiOptionChange/label_src_name: Lancer weapon +2", "label_Text: System message 6006"));
            // The all-slots change costs 40 red diamonds, 60 -> 20; the single slot then costs 20,
            // which leaves 0.
            Assert.Matches(@"option change \(all\): Itma's Lancer weapon \+2 -> A_\w+ \d+, A_\w+ \d+, red diamonds -40 = 20", m_Run.server);
            Assert.Matches(@"option change \(one\): Itma's Lancer weapon \+2 slot 1 -> A_\w+ \d+, A_\w+ \d+, red diamonds -20 = 0", m_Run.server);
            // Counts popup screens in which a second status value follows the item name. The lazy
            // (.*\n)*? makes each match end at the nearest such value, so two matches mean both
            // rerolls showed new options.
            Assert.Equal(2, Regex.Matches(m_Run.player, @"popupOptionEffect/itemName: Lancer weapon \+2\n(.*\n)*?.*popupOptionEffect/StatusLabels1/value: \S").Count);
            Assert.True(m_Run.Shown("_uiTranscend/label_src_name: Lancer weapon +6", "label_Text: Not enough materials."));
            // As with compose, the transcend sent without a stone is refused by the window alone.
            Assert.DoesNotContain("transcend refused", m_Run.server);
            Assert.Contains("transcend success: Itma's Lancer weapon +6 0 -> 1 times (chance 100%, highest level 70), gold -10000 = 8820", m_Run.server);
            Assert.True(m_Run.Shown("_uiTranscend/label_result_state: 초월 성공", "label_Text: Not enough gold."));
            Assert.Contains("signature skill-up success: Itma's Lancer weapon +6 Lancer signature level 1 -> 2 (chance 100%, bonus 0%), gold -5000 = 3820", m_Run.server);
            Assert.True(m_Run.Shown("_uiSkillUp/label_result_name_next: [ Lv.2 ] Lancer signature", "label_Text: Not enough gold."));
        }

        [Fact]
        public void CraftMakesAnItemFromItsMaterialsAndTheEventExchangeGivesItsItem()
        {
            // The weapon recipe needs two of a material the bag lacks (0/2), so the first craft is
            // refused.
            Assert.True(m_Run.Shown("14_UIItemCraft(Clone)/label_raws_count01: (0/2)", "label_Text: Not enough materials."));
            // One MP potion becomes one HP potion for 50 gold, 3820 -> 3770.
            Assert.Contains("craft: Itma makes 1 HP potion (Brew HP potions) from 1 MP potion (4 left), gold 3820 -> 3770, HP potion now 20", m_Run.server);
            Assert.Contains("ResultObj/countLabel: HP potion을 1개 획득하였습니다.", m_Run.player);
            // The box exchange takes one each of Event tokens 1 to 3 and brings Supply box to 2,
            // which the later use lowers to 1.
            Assert.Contains("craft: Itma makes 1 Supply box (Event exchange: box) from 1 Event token 1 (0 left), 1 Event token 2 (0 left), 1 Event token 3 (0 left), Supply box now 2", m_Run.server);
            // Three of the four Event token 4 buy one red diamond, 0 -> 1.
            Assert.Contains("craft: Itma makes 1 Red diamond (Event exchange: diamonds) from 3 Event token 4 (1 left), Red diamond 0 -> 1", m_Run.server);
            // Both exchange counters read 0 after the two exchanges.
            Assert.True(m_Run.Shown("eventPage/baseBoxCountLabel: 0", "eventPage/specialBoxCountLabel: 교환 가능한 상자 0"));
        }
    }
}
