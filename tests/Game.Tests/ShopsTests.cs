/*
 * Checks the city's purchase flows by scripting clicks from a save with 4321 gold, 20 stamina and,
 * by default, 77 diamonds, then reading the currency labels in the top bar. Run puts Boot before
 * each script and appends a final show, so the last Shows entry is always the state after the last
 * click. Expected totals are the start values plus each grant or minus each price. The host
 * callback can set a static field in the game assembly before the run, and the paid gift bag test
 * uses it that way.
 */
using System.Linq;
using Xunit;

// Shops and purchases: quick shop, store, lucky box, gift bags, rewarded ad, share, strengthen
public class ShopsTests
{
    // boot to the city and dismiss the sign-in notice that the clock sync brings
    const string Boot = "wait 5\nclick MessageBox/btn_close\n";
    const string Top = "MainFrameTopWindow/AnchorT/";
    /// <summary>
    /// Opens the store through the gift button, then closes the gift bag window that opens over the
    /// purchase window.
    /// </summary>
    const string Store = "click MainWindow/AnchorTR/btns/grid/BTN-Gift\nclick GiftBagWindow/AnchorCenter/Panel/btn_close\n";
    const string Item = "ShopWindow/AnchorT/SCV_Items/Item/ShopItem(Clone)/";
    /// <summary>
    /// Strengthen rows are told apart by a number suffix, so callers append the row number and the
    /// button path.
    /// </summary>
    const string Row = "StrengthenWindow/AnchorT/SCV_Items/Item/StrengthenItem";

    /// <summary>
    /// host is passed on as GameRun.Run's second argument; diamonds changes only that count in the
    /// save, while gold stays 4321 and stamina 20.
    /// </summary>
    static GameRun.Boot Run(string commands, int diamonds = 77, System.Action<System.Reflection.Assembly> host = null) =>
        GameRun.Run(Boot + commands + "show\n", host, null, GameRun.CitySave(4321, diamonds, 20));

    [Fact]
    public void ShopFromGoldShortfallSellsGoldForDiamondsOncePerDay()
    {
        // s[0] is the gold shortfall prompt on row 2, s[1] comes after confirming into the gold
        // shop, s[2] after buying there, and s[3] is Run's closing show.
        var s = Run("click MainWindow/AnchorC/player/BTN-Items\nclick " + Row + "2/btn_buy\nshow\nclick MessageBox/btn_sure\nshow\nclick "
            + Item + "btn_buy\nshow\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\n").Shows;
        Assert.Contains("MessageBox/lab_text label=\"金币不足，是否前往商店购买？\"", s[0]);
        Assert.Contains("ShopWindow/AnchorT/BG/title label=\"金币商店\"", s[1]);
        Assert.Contains(Item + "btn_buy/Label label=\"20\"", s[1]);
        Assert.Contains("RewardWindow/AnchorC/Center/Panel/Item0/num label=\"5000\"", s[2]);
        // The one purchase gives 4321 + 5000 = 9321 gold and 77 - 20 = 57 diamonds.
        Assert.Contains(Top + "Gold/Num label=\"9321\"", s[2]);
        Assert.Contains(Top + "Diamond/Num label=\"57\"", s[2]);
        // After one buy the item shows as sold out and its buy button is gone.
        Assert.Contains(Item + "btn_sellout", s[3]);
        Assert.DoesNotContain(Item + "btn_buy", s[3]);
    }

    [Fact]
    public void ShopMoneyPackIsRefusedUnpaid()
    {
        // The gold box costs 300 diamonds in the store test, more than the 77 here, and confirming
        // the message opens the diamond shop.
        var s = Run(Store + "click PurchaseWindow/AnchorTop/First/SCV_Items/Item2/btn_buy\nclick MessageBox/btn_sure\nshow\nclick " + Item + "btn_buy\n").Shows;
        Assert.Contains("ShopWindow/AnchorT/BG/title label=\"钻石商店\"", s[0]);
        Assert.Contains(Item + "btn_buy/Label label=\"6元\"", s[0]);
        // The pack reaches the sdk purchase call, but no payment is reported, so diamonds stay at
        // 77 and no reward window opens.
        Assert.Contains("sdk: Purchase(40060101#", s[1]);
        Assert.Contains("MessageBox/lab_text label=\"支付未完成，购买失败\"", s[1]);
        Assert.Contains(Top + "Diamond/Num label=\"77\"", s[1]);
        Assert.DoesNotContain("RewardWindow/", s[1]);
    }

    [Fact]
    public void StoreListsItsTabsAndBoxesOpenForDiamondsOrAfterAnAd()
    {
        // Runs with 500 diamonds so the gold box can be paid; the five show entries cover the
        // store, the item info, the diamond box, the free box and the view after btn_res.
        var s = Run("click MainWindow/AnchorTR/btns/grid/BTN-Gift\nshow\nclick GiftBagWindow/AnchorCenter/Panel/btn_close\n"
            + "click PurchaseWindow/AnchorTop/First/SCV_Items/Item2/btn_info\nshow\nclick PurchaseWindow/AnchorCenter/ItemInfoPanel/box_close\n"
            + "click PurchaseWindow/AnchorTop/First/SCV_Items/Item2/btn_buy\nwait 3\nshow\nclick LuckyBoxWindow/AnchorCenter/btn_sure\n"
            + "click PurchaseWindow/AnchorTop/First/SCV_Items/Item1/btn_buy\nwait 3\nshow\nclick LuckyBoxWindow/AnchorCenter/btn_sure\nclick PurchaseWindow/AnchorTop/btn_res\n", 500).Shows;
        Assert.Contains("GiftBagWindow/AnchorCenter/Panel/BtnOk/Label label=\"6元 购买\"", s[0]);
        Assert.Contains("PurchaseWindow/AnchorTop/First/SCV_Items/Item2/lb_name label=\"黄金宝箱\"", s[0]);
        Assert.Contains("PurchaseWindow/AnchorTop/Second/SCV_Diamond/Item1/btn_buy/lb_price label=\"12元\"", s[0]);
        Assert.Contains("PurchaseWindow/AnchorCenter/ItemInfoPanel/icon(Clone) sprite=ico_tili", s[1]);
        Assert.Contains("LuckyBoxWindow/AnchorCenter/icon(Clone)/num label=\"1000\"", s[2]);
        // The diamond box grants 1000 gold and takes 300 diamonds: 4321 + 1000 = 5321 and 500 -
        // 300 = 200.
        Assert.Contains(Top + "Gold/Num label=\"5321\"", s[2]);
        Assert.Contains(Top + "Diamond/Num label=\"200\"", s[2]);
        // the free box: an ad, then the box, no diamonds taken
        Assert.Contains("sdk: OnShowReward()", s[3]);
        Assert.Contains("LuckyBoxWindow/AnchorCenter/icon(Clone)/num label=\"1000\"", s[3]);
        // The free box adds another 1000 gold: 5321 + 1000 = 6321.
        Assert.Contains(Top + "Gold/Num label=\"6321\"", s[3]);
        Assert.Contains(Top + "Diamond/Num label=\"200\"", s[3]);
        Assert.Contains("PurchaseWindow/AnchorTop/Three/SCV_Three/Item1/lb_name label=\"15000金币\"", s[4]);
        Assert.Contains("PurchaseWindow/AnchorTop/Fourth/SCV_Fourth/Item1/lb_name label=\"10仙桃\"", s[4]);
    }

    [Fact]
    public void GiftBagPaidOnlyByTheTestGrantsItsItemsOnce()
    {
        const string First = "MainWindow/AnchorTR/btns/grid/BTN-First";
        const string Buy = "click " + First + "\nclick GiftBagWindow/AnchorCenter/Panel/BtnOk\nshow\nclick MessageBox/btn_sure2\n";
        var unpaid = Run(Buy).Shows;
        Assert.Contains("MessageBox/lab_text label=\"支付未完成，购买失败\"", unpaid[0]);
        Assert.Contains(Top + "Gold/Num label=\"4321\"", unpaid[0]);
        // Sets the static Activity.PayNextPurchase through reflection before the run, so the next
        // purchase counts as paid.
        var paid = Run(Buy + "click RewardWindow/AnchorC/Center/Panel/BtnOk\n", 77, a => a.GetType("Activity").GetField("PayNextPurchase").SetValue(null, true)).Shows;
        Assert.Contains("RewardWindow/AnchorC/Center/Panel/Item1/num label=\"60\"", paid[0]);
        // The bag grants 5000 gold and 60 diamonds: 4321 + 5000 = 9321 and 77 + 60 = 137. Its
        // button then leaves the city, so it can't be bought twice.
        Assert.Contains(Top + "Gold/Num label=\"9321\"", paid[1]);
        Assert.Contains(Top + "Diamond/Num label=\"137\"", paid[1]);
        Assert.DoesNotContain(First, paid[1]);
    }

    [Fact]
    public void AdGrantsDiamondsUpToTheDailyLimit()
    {
        const string Ad = "click MainWindow/AnchorTR/btns/grid/BTN-GG\nclick AdWindow/AnchorT/Btn\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\n";
        // Makes four tries against a limit of three.
        var output = Run(string.Concat(Enumerable.Repeat(Ad, 4))).Output;
        // Split yields one more piece than there are matches, hence the minus one.
        Assert.Equal(3, output.Split("sdk: OnShowReward()").Length - 1);
        // Three ads at 20 diamonds each give 77 + 60 = 137; once the limit is used up, the button
        // has no sprite line.
        Assert.Contains(Top + "Diamond/Num label=\"137\"", output);
        Assert.DoesNotContain("BTN-GG sprite", output);
    }

    [Fact]
    public void ShareGrantsGoldUpToTheDailyLimit()
    {
        const string Share = "click MainWindow/AnchorTR/btns/grid/BTN-Share\nclick ShareWindow/AnchorBottom/Panel/btn_shareQQ\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\n";
        var output = Run(string.Concat(Enumerable.Repeat(Share, 4))).Output;
        Assert.Equal(3, output.Split("sdk: OnQQShare(").Length - 1);
        // Three shares at 500 gold each give 4321 + 1500 = 5821.
        Assert.Contains(Top + "Gold/Num label=\"5821\"", output);
        Assert.DoesNotContain("BTN-Share sprite", output);
    }

    [Fact]
    public void StrengthenTakesGoldRaisesTheLevelAndStopsAtTheCap()
    {
        // Clicks buy on row 1 twice, but only the first click finds the button, because one level
        // already reaches the cap.
        var s = Run("click MainWindow/AnchorC/player/BTN-Items\nshow\nclick " + Row + "1/btn_buy\nclick " + Row + "1/btn_buy\n").Shows;
        Assert.Contains(Row + "1/cost/lb_num label=\"1000\"", s[0]);
        Assert.Contains(Row + "1/lb_name/dec label=\"当前：磁铁持续8秒\"", s[1]);
        Assert.Contains(Row + "1/btn_lock/Tips label=\"已满级\"", s[1]);
        Assert.Contains(Row + "1/sp_white_1", s[1]);
        Assert.Contains("error: click " + Row + "1/btn_buy: not found", s[1]);
        // Only one charge of 1000 is made: 4321 - 1000 = 3321.
        Assert.Contains(Top + "Gold/Num label=\"3321\"", s[1]);
    }
}
