/*
 * Drives the game's hero card, hero set, formation, king and counsellor windows through GameRun
 * and checks the printed screens. Each test goes through Run, which waits 6 seconds before the
 * commands and appends a final show. Each entry s[k] holds what was printed up to the (k+1)th
 * show. Run's save starts from CitySave with no gold or diamonds and 20 stamina. Its items
 * argument replaces that item list, so the test's items string alone sets the gold, diamonds and
 * fragments. Hero 11006 is deployed and level 1001001 is passed, and any extra keys go after these
 * and override them.
 */
using System.Linq;
using Xunit;

// Heroes, king and counsellors: hero card, hero set and new hero, formation, king, counsellors
public class HeroesTests
{
    /// <summary>
    /// Path prefixes of printed UI nodes. Each assertion appends the rest of a node's path and its
    /// printed label or sprite. Set takes an index suffix such as "[3]" in clicks and a bare
    /// "/bg/..." in assertions.
    /// </summary>
    const string Card = "HeroCardWindow/AnchorBottom/";
    const string Set = "HeroSetWindow/AnchorTR/move/hero(Clone)";
    const string King = "KingWindow/AnchorT/king/";
    const string Cou = "CounsellorWindow/AnchorC/content/";
    const string Top = "MainFrameTopWindow/AnchorT/";

    // 关羽 at level 1 deployed, the first level passed (hero level-up is open), these items; later keys override
    static string[] Run(string commands, string items, params (string, string)[] keys) =>
        GameRun.Run("wait 6\n" + commands + "show\n", GameRun.CitySave(0, 0, 20, new[] {
            ("Player_ItemDatasFlag", "[" + items + "]"), ("Player_MainDataFlag", "{\"m_heroId1\":11006}"), ("Player_DungeonDataFlag", "{\"m_cur\":1001002}"),
            ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001001,\"dung_st1\":1}]") }.Concat(keys).ToArray())).Shows;

    [Fact]
    public void HeroCardShowsTheCounsellorBonusAndSwitchesHeroes()
    {
        // The save adds a level-1 counsellor 301 beside the 77 diamonds. s[0] is the deployed
        // hero's card, and s[1] is the card after hero_2 in the list is clicked.
        var s = Run("click MainWindow/AnchorC/player/BTN-Hero\nwait 1\nshow\nclick " + Card + "InfoPanel/battlelists/BG/SCV/Grid/hero_2\n",
            "{\"id\":1,\"num\":77}", ("Player_CounsellorDatasFlag", "[{\"counsellor_id\":301,\"level\":1}]"));
        Assert.Contains("HeroCardWindow/AnchorTR/lb_name label=\"关羽\"", s[0]);
        Assert.Contains(Card + "InfoPanel/properties/ANT/lb_value label=\"22\"", s[0]);
        Assert.Contains("HeroCardWindow/AnchorTR/lb_name label=\"张飞\"", s[1]);
        Assert.Contains(Card + "InfoPanel/properties/ANT/lb_value label=\"20\"", s[1]);
        // The save owns only hero 11006, so the second hero's card offers a buy button priced at
        // 300 with the diamond icon.
        Assert.Contains(Card + "InfoPanel/properties/btn_buy/lb_price label=\"300\"", s[1]);
        Assert.Contains(Card + "InfoPanel/properties/btn_buy/Sprite sprite=ico_diamond", s[1]);
    }

    [Fact]
    public void HeroLevelsUpForGoldAndFragmentsAndTheMaxLevelBuyStaysUnpaid()
    {
        // Items are 4321 gold (id 2) and 7 of item 31006. The commands open the level-up panel
        // (s[0]), level up once (s[1]) and press the max-level button (s[2]).
        var s = Run("click MainWindow/AnchorC/player/BTN-Hero\nwait 1\nclick " + Card + "InfoPanel/properties/btn_levelup\nshow\nclick "
            + Card + "LevelUpPanel/btns/btn_levelup\nshow\nclick " + Card + "LevelUpPanel/btns/btn_maxlv\n", "{\"id\":2,\"num\":4321},{\"id\":31006,\"num\":7}");
        // The count label is colour markup: 7 held over 5 needed, with 500 as the level-up's gold
        // price.
        Assert.Contains(Card + "LevelUpPanel/levelup/item_0/lb_num label=\"[97eebb]7[-][739BCF]/5[-]\"", s[0]);
        Assert.Contains(Card + "LevelUpPanel/btns/btn_levelup/num label=\"500\"", s[0]);
        Assert.Contains("HeroCardWindow/AnchorTR/lb_lv label=\"等级2\"", s[1]);
        // One level-up takes 500 gold and 5 items: 4321 - 500 = 3821, and 7 - 5 = 2 remain against
        // a next need of 10, now in the other colour.
        Assert.Contains(Top + "Gold/Num label=\"3821\"", s[1]);
        Assert.Contains(Card + "LevelUpPanel/levelup/item_0/lb_num label=\"[D74353]2[-][739BCF]/10[-]\"", s[1]);
        // The max-level button starts an sdk purchase. No payment is made in this run, so the
        // failure message shows and the level stays 2.
        Assert.Contains("sdk: Purchase(40060312#", s[2]);
        Assert.Contains("MessageBox/lab_text label=\"支付未完成，购买失败\"", s[2]);
        Assert.Contains("HeroCardWindow/AnchorTR/lb_lv label=\"等级2\"", s[2]);
    }

    [Fact]
    public void HeroSetBuysAHeroWithItsTableCurrencyAndTheNewHeroIsShown()
    {
        // 500 diamonds and no gold. s[0] is the hero set, s[1] follows the confirmed buy and shows
        // the new-hero window's close button, and s[2] is the city after the share, its reward and
        // closing.
        var s = Run("click MainWindow/AnchorTL/btns/BTN-heroset\nwait 1\nshow\nclick " + Set + "[3]/btn_buy\nclick MessageBox/btn_sure\nwait 2\nshow\n"
            + "click BornWindow/AnchorB/Panel/btn_shareQQ\nwait 1\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\nclick BornWindow/AnchorTR/btn_close\nwait 1\n", "{\"id\":1,\"num\":500}");
        Assert.Contains(Set + "/bg/type label=\"火系英雄\"", s[0]);
        Assert.Contains(Set + "/btn_buy/num label=\"300\"", s[0]);
        Assert.Contains(Set + "/btn_buy/ico sprite=ico_diamond", s[0]);
        // The [3] row's buy spends its 300 diamonds through the sdk, and 500 - 300 leaves the 200
        // checked below.
        Assert.Contains("sdk: ConsumeItem(1#钻石#300#英雄牌购买)", s[1]);
        Assert.Contains("BornWindow/AnchorTR/btn_close", s[1]);
        Assert.Contains("MainWindow/AnchorC/player/Roles/3 label=\"赵云 等级1\"", s[2]);
        Assert.Contains(Top + "Diamond/Num label=\"200\"", s[2]);
        // the share sends a new-hero text and gives its gold
        Assert.Matches("sdk: OnQQShare\\(三国快跑#[^#暂]+#https", s[2]);
        // Gold started at 0, so these 500 come only from the share's reward.
        Assert.Contains(Top + "Gold/Num label=\"500\"", s[2]);
    }

    [Fact]
    public void HeroBuyShortOfDiamondsOffersAPackThatStaysUnpaid()
    {
        // With only 250 diamonds the buy falls short. btn_sure2 takes the pack offer into an sdk
        // purchase that is never paid.
        var s = Run("click MainWindow/AnchorTL/btns/BTN-heroset\nwait 1\nclick " + Set + "[2]/btn_buy\nclick MessageBox/btn_sure2\n", "{\"id\":1,\"num\":250}");
        Assert.Contains("sdk: Purchase(40060316#", s[0]);
        Assert.Contains("MessageBox/lab_text label=\"支付未完成，购买失败\"", s[0]);
        // Nothing is spent and no new-hero window opens.
        Assert.Contains(Top + "Diamond/Num label=\"250\"", s[0]);
        Assert.DoesNotContain("BornWindow/", s[0]);
    }

    [Fact]
    public void FormationDeploysAHeroByCampAndTheCityShowsIt()
    {
        // Two heroes are owned: 11006 at level 1 and 11005 at level 2. btn_battle2 on slot 1 is
        // refused with a tip. btn_battle on slot 2 then deploys the second hero, and Back shows
        // both in the city.
        var s = Run("click MainWindow/AnchorC/player/BTN-Junzhu\nclick " + King + "Hero/1/bg\nclick HeroFormationWindow/AnchorCenter/btn_battle2\nshow\nwait 2\n"
            + "click HeroFormationWindow/AnchorCenter/btn_close\nclick " + King + "Hero/2/bg\nclick HeroFormationWindow/AnchorCenter/btn_battle\nshow\n"
            + "click HeroFormationWindow/AnchorCenter/btn_close\nclick KingWindow/AnchorTL/panel/BTN-Back\nwait 1\n",
            "{\"id\":1,\"num\":77}", ("Player_PlayerDatasFlag", "[{\"id\":11006,\"level\":1},{\"id\":11005,\"level\":2}]"));
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"至少需要一名英雄上阵\"", s[0]);
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"上阵成功\"", s[1]);
        Assert.Contains(King + "Hero/2/obj/Name label=\"张飞\"", s[1]);
        Assert.Contains("MainWindow/AnchorC/player/Roles/1 label=\"关羽 等级1\"", s[2]);
        Assert.Contains("MainWindow/AnchorC/player/Roles/2 label=\"张飞 等级2\"", s[2]);
    }

    [Fact]
    public void HeroCardOpenedFromTheFormationReturnsThereAfterReachingTheMaxLevel()
    {
        // The hero starts at level 2 with 1000 gold and 10 of item 31006, enough for one level-up
        // to 3. The card was opened from the formation, so closing it leads back there (s[1])
        // rather than to a card.
        var s = Run("click MainWindow/AnchorC/player/BTN-Junzhu\nclick " + King + "Hero/1/bg\nclick HeroFormationWindow/AnchorCenter/btn_levelup\nwait 2\nclick " + Card + "LevelUpPanel/btns/btn_levelup\nshow\n"
            + "click HeroCardWindow/AnchorTL/Panel/btn_close\nwait 2\n", "{\"id\":2,\"num\":1000},{\"id\":31006,\"num\":10}", ("Player_PlayerDatasFlag", "[{\"id\":11006,\"level\":2}]"));
        Assert.Contains("HeroCardWindow/AnchorTR/lb_lv label=\"等级3\"", s[0]);
        Assert.DoesNotContain("HeroCardWindow/AnchorTR/lb_name", s[1]);
        Assert.Contains("HeroFormationWindow/AnchorCenter/Item(Clone)/lb_name label=\"关羽\"", s[1]);
        Assert.Contains("HeroFormationWindow/AnchorCenter/Item(Clone)/sp_lv/Label label=\"3\"", s[1]);
    }

    [Fact]
    public void KingLevelsAndSkillsFromTheExpPoolUntilItRunsShort()
    {
        // The king's exp pool starts at 250. s[0] is the untouched king window, and s[1] follows a
        // level-up, a next-level press and presses on skills 1 and 2.
        var s = Run("click MainWindow/AnchorC/player/BTN-Junzhu\nshow\nclick " + King + "BTN-Levelup\nclick " + King + "Detail/NextLv/BTN-Levelup\nclick "
            + King + "Detail/skill/1/BTN-Levelup\nclick " + King + "Detail/skill/2/BTN-Levelup\n", "{\"id\":1,\"num\":77}",
            ("Player_KingDataFlag", "{\"m_king_exp_pool\":250}"));
        Assert.Contains(King + "Value/Lv label=\"1/3\"", s[0]);
        Assert.Contains(King + "Value/Hp label=\"100\"", s[0]);
        // The level moves from 1/3 to 2/3 and HP from 100 to 120. Skill 1 gains +5% while skill 2
        // stays at +0% and the pool-short message shows, so the pool ran out before the last
        // press.
        Assert.Contains(King + "Value/Lv label=\"2/3\"", s[1]);
        Assert.Contains(King + "Value/Hp label=\"120\"", s[1]);
        Assert.Contains(King + "Detail/exp/add label=\"50\"", s[1]);
        Assert.Contains(King + "Detail/skill/1/Add label=\"+5%\"", s[1]);
        Assert.Contains(King + "Detail/skill/2/Add label=\"+0%\"", s[1]);
        Assert.Contains("MessageBox/lab_text label=\"经验池的经验不足\"", s[1]);
    }

    [Fact]
    public void CounsellorsAreBoughtWithGoldOrFragmentsAndLevelled()
    {
        // Items are 16000 gold, 500 diamonds and 4 of item 22. s[0] is the first counsellor at
        // 5000 gold. s[1] follows its purchase, the WeChat share with its reward, and the
        // selection of 302. s[2] follows the 302 summon and another buy on 301.
        var s = Run("click MainWindow/AnchorC/player/BTN-Junshi\nshow\nclick " + Cou + "BuyBtn\nclick MessageBox/btn_sure\nclick " + Cou + "tip/bg/grid/btn_shareWX\nwait 1\n"
            + "click RewardWindow/AnchorC/Center/Panel/BtnOk\nclick " + Cou + "tip/bg/AnchorTR/btn_close\n"
            + "click " + Cou + "counsellor/1/btn/302/scale/icon\nshow\nclick " + Cou + "BuyBtn\nclick MessageBox/btn_sure\nclick " + Cou + "tip/bg/AnchorTR/btn_close\n"
            + "click " + Cou + "counsellor/1/btn/301/scale/icon\nclick " + Cou + "BuyBtn\nclick MessageBox/btn_sure\n",
            "{\"id\":2,\"num\":16000},{\"id\":1,\"num\":500},{\"id\":22,\"num\":4}");
        Assert.Contains(Cou + "NameLab label=\"诸葛亮\"", s[0]);
        Assert.Contains(Cou + "BuyBtn/Detail label=\"5000\"", s[0]);
        Assert.Contains(Cou + "BuyBtn/icon sprite=ico_gold", s[0]);
        Assert.Contains(Cou + "BuyBtn/Label label=\"碎片召唤\"", s[1]);
        // Counsellor 302 is summoned from fragments, 4 held of 10, the same 4 as item 22 in the
        // save.
        Assert.Contains(Cou + "BuyBtn/Detail label=\"4/10\"", s[1]);
        Assert.Matches("sdk: OnWechatShare\\(三国快跑#[^#]+#https", s[1]);
        // 16000 - 5000 for the purchase, plus the share's 500, gives 11500.
        Assert.Contains(Top + "Gold/Num label=\"11500\"", s[1]);
        Assert.Contains("CounsellorWindow/AnchorTL/panel/BTN-Back", s[1]);
        Assert.Contains(Cou + "SkillDesc label=\"关羽阵营属性提升20%\"", s[2]);
        Assert.Contains(Cou + "Levelmax", s[2]);
        Assert.DoesNotContain(Cou + "counsellor/1/btn/302/scale/lock", s[2]);
        // From s[1] to s[2] gold falls from 11500 to 1500 and diamonds from 500 to 440 over the
        // 302 summon and the second 301 buy.
        Assert.Contains(Top + "Gold/Num label=\"1500\"", s[2]);
        Assert.Contains(Top + "Diamond/Num label=\"440\"", s[2]);
    }

    [Fact]
    public void CounsellorShortOfDiamondsOffersTheDiamondShop()
    {
        // 301 and 302 are already owned and only 77 diamonds are held. Buying 303 asks to go to
        // the diamond shop, and confirming opens it (s[1]).
        var s = Run("click MainWindow/AnchorC/player/BTN-Junshi\nclick " + Cou + "counsellor/1/btn/303/scale/icon\nclick " + Cou + "BuyBtn\nclick MessageBox/btn_sure\nshow\n"
            + "click MessageBox/btn_sure\nwait 1\n", "{\"id\":1,\"num\":77}", ("Player_CounsellorDatasFlag", "[{\"counsellor_id\":301,\"level\":1},{\"counsellor_id\":302,\"level\":1}]"));
        Assert.Contains("MessageBox/lab_text label=\"钻石不足，是否前往商店购买？\"", s[0]);
        Assert.Contains("ShopWindow/AnchorT/BG/title label=\"钻石商店\"", s[1]);
    }

    [Fact]
    public void CounsellorsShowTheirBonusAfterARun()
    {
        // With 1001004 current and 20 stamina, an endless run is played until death and left
        // through the revive dialog's exit. Then the result's counsellor 301 icon is clicked.
        var s = Run("click MainWindow/AnchorB/btns/BTN-WuJingStart\nwait 1\nclick KupaoShopWindow/AnchorBottom/btn_start\nwait 90\n"
            + "click HUDWindow/Panel_Center/ReviveDialog/btn_exit\nwait 10\nclick KupaoResultWindow/AnchorTop/Background/SCV_Items/CounsellorShow/counsellor/1/btn/301/scale/icon\n",
            "{\"id\":3,\"num\":20}", ("Player_DungeonDataFlag", "{\"m_cur\":1001004}"), ("Player_CounsellorDatasFlag", "[{\"counsellor_id\":301,\"level\":1}]"),
            ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001001,\"dung_st1\":1},{\"dung_id\":1001002,\"dung_st1\":1},{\"dung_id\":1001003,\"dung_st1\":1}]"));
        string show = "KupaoResultWindow/AnchorTop/Background/SCV_Items/CounsellorShow/counsellor/";
        // At level 1 counsellor 301's bonus reads 10%, and unowned 302 shows its lock.
        Assert.Contains(show + "show/skill_dec label=\"关羽阵营属性提升10%\"", s[0]);
        Assert.Contains(show + "1/btn/302/scale/lock", s[0]);
    }
}
