/*
 * Setting srcText stores it and sets the label text with each item tag swapped for the item name
 * from ConfigItemDataMgr; null is stored as empty.
 */
using System.Text.RegularExpressions;

// 图文混排标签：[item=id] 处显示道具图标（此处以道具名代替）
public class TextPicture_UILabel : UILabel
{
    private static readonly Regex ms_item = new Regex(@"\[item=(\d+)\]");
    private string m_srcText = string.Empty;

    public string srcText
    {
        get { return m_srcText; }
        set
        {
            m_srcText = value ?? string.Empty;
            text = ms_item.Replace(m_srcText, m => ConfigItemDataMgr.Get(int.Parse(m.Groups[1].Value)).name);
        }
    }

    public static void ReplaceItemId(int itemId, ref string str)
    {
        // Overwrites str with the tag, so 5 gives [item=5].
        str = "[item=" + itemId + "]";
    }
}
