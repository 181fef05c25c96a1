/*
 * Holds one gift-bag UI config row and derives values from it. The cost comes from the linked
 * purchase config through purchase_id. The tip and button positions are parsed from
 * semicolon-separated strings into two-integer arrays.
 */
using System;

public class ConfigGiftBagUIData : ConfigBase
{
    public int id;
    public int content_type;
    public int platformId;
    public int purchase_id;
    public int[] item;
    public string price;
    public string gift_name;
    public string tip1_list;
    public string tip1_tr;
    public int tip2_list;
    public string tip3_tr;
    public string tip3_list;
    public string tip4_tr;
    public string tip4_list;
    public string tip5_tr;
    public string tip5_list;
    public string tips_tr;
    public string tips_list;
    public int bg_flag2;
    public string btn_tr;
    public string bg_flag;
	public int cost_type;
	public int mainwindow_show;
	public int mainwindow_show_order;
	public string mainwindow_show_icon;

    public ConfigGiftBagUIData()
    {
    }

    public int GetCost()
    {
        // Returns 0 when no purchase config exists for purchase_id, so a missing price and a zero
        // price look the same to callers.
        ConfigPurchaseData ucp = ConfigPurchaseDataMgr.Get(this.purchase_id);
        if (ucp == null)
            return 0;
        return ucp.price;
    }


    /// <summary>
    /// Parses "x;y" into {x, y}, e.g. "120;-40" gives [120, -40]. Fewer than two parts leaves the
    /// zero-filled [0, 0], extra parts are ignored, and a non-numeric part makes int.Parse throw.
    /// GetTipPosition3, GetTipPosition4, GetTipPosition5 and GetBtnPosition follow the same rule on
    /// their own fields.
    /// </summary>
    public int[] GetTipPosition1()
    {
        string[] tips = tip1_tr.Split(';');
        int[] result = new int[2];
        if (tips.Length >= 2)
        {
            result[0] = int.Parse(tips[0]);
            result[1] = int.Parse(tips[1]);
        }
        return result;
    }
    public int[] GetTipPosition3()
    {
        string[] tips = tip3_tr.Split(';');
        int[] result = new int[2];
        if (tips.Length >= 2)
        {
            result[0] = int.Parse(tips[0]);
            result[1] = int.Parse(tips[1]);
        }
        return result;
    }
    public int[] GetTipPosition4()
    {
        string[] tips = tip4_tr.Split(';');
        int[] result = new int[2];
        if (tips.Length >= 2)
        {
            result[0] = int.Parse(tips[0]);
            result[1] = int.Parse(tips[1]);
        }
        return result;
    }
    public int[] GetTipPosition5()
    {
        string[] tips = tip5_tr.Split(';');
        int[] result = new int[2];
        if (tips.Length >= 2)
        {
            result[0] = int.Parse(tips[0]);
            result[1] = int.Parse(tips[1]);
        }
        return result;
    }
    public int[] GetBtnPosition()
    {
        string[] tips = btn_tr.Split(';');
        int[] result = new int[2];
        if (tips.Length >= 2)
        {
            result[0] = int.Parse(tips[0]);
            result[1] = int.Parse(tips[1]);
        }
        return result;
    }
}
