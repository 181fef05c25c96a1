/*
 * Lists counsellors as icons under counsellor/1/btn, where each child's object name is parsed as
 * the counsellor id. Names and icons come from config at level 1. Clicking an icon moves the kg
 * highlight to it and opens the detail view with config for the owned level. An unowned counsellor
 * hides the detail view and shows a tip instead. Clicking the mask closes the detail view, and
 * curSelectCounsellorId of 0 means nothing is selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class CounsellorPanel {
    GameObject go;
    GameObject desc;//详情
    /// <summary>
    /// This holds the item root of the current selection and is only meaningful while
    /// curSelectCounsellorId is nonzero.
    /// </summary>
    Transform curSelectItemTr;
    int curSelectCounsellorId = 0;

    UISprite name;				//名字
    UILabel skillName;			//技能名
    UILabel skillDesc;		//技能描述

    public CounsellorPanel(GameObject mGo)
    {
        go = mGo;
        Init();
    }

    void Init()
    {
        GameObject scroll = go.Find("counsellor/1/btn");
        for (int i = 0; i < scroll.transform.childCount; i++)
        {
            Transform trans = scroll.transform.GetChild(i);
            // Every child name must be an integer id, or int.Parse throws.
            ConfigCounsellorData cc = ConfigCounsellorDataMgr.Get(int.Parse(trans.gameObject.name), 1);
            trans.Find("scale/Name").gameObject.GetComponent<UILabel>().text =  cc.name;
            trans.Find("scale/icon").gameObject.GetComponent<UISprite>().spriteName = cc.icon;
            UIEventListener.Get(trans.Find("scale/icon").gameObject).onClick = OnClickItem;
        }

        desc = go.Find("counsellor/show");
        name = desc.Find<UISprite>("name");
        skillName = desc.Find<UILabel>("skill_name");
        skillDesc = desc.Find<UILabel>("skill_dec");
        UIEventListener.Get(desc.Find("mask")).onClick = OnClickMask;

        RefleshAllItem();
    }
    /// <summary>
    /// Marks the selected item with kg and shows lock and dark overlays on counsellors that
    /// GameData.FindCounsellor does not return. It also hides every lb_tips.
    /// </summary>
    void RefleshAllItem()
    { 
        List<CounsellorData> allCounsellors = GameData.GetAllCounsellor();
        GameObject scroll = go.Find("counsellor/1/btn");
        bool isFindCurSelectCousellor = false;//判断当前所点击的军师是否已经重置
        for (int i = 0; i < scroll.transform.childCount; i++)
        {
            Transform trans = scroll.transform.GetChild(i);
            int cousellorId = int.Parse(trans.gameObject.name);
            if (curSelectCounsellorId == cousellorId)
            {
                curSelectItemTr = trans;
                isFindCurSelectCousellor = true;
            }
            trans.Find("scale/lb_tips").gameObject.SetActive(false);
            trans.Find("scale/kg").gameObject.SetActive(curSelectCounsellorId == cousellorId);
            bool isLock = GameData.FindCounsellor(cousellorId) == null;
            trans.Find("scale/lock").gameObject.SetActive(isLock);
            trans.Find("scale/dark").gameObject.SetActive(isLock);
        }
    
    }

    void OnClickItem(GameObject go) {
        AudioManager.PlayBtnClickSnd();
        // The icon sits under scale under the item root, so parent.parent is the item whose name
        // is the id.
        int cousellorId = int.Parse(go.transform.parent.parent.gameObject.name);
        // The old highlight is cleared only when something was selected before, since
        // curSelectItemTr is unset at id 0.
        if (curSelectCounsellorId != 0)
        {
            curSelectItemTr.Find("scale/kg").gameObject.SetActive(false);
        }
        curSelectItemTr = go.transform.parent.parent;
        curSelectItemTr.Find("scale/kg").gameObject.SetActive(true);
        curSelectCounsellorId = cousellorId;
        RefleshSelectCounsellor();
    }

    void RefleshSelectCounsellor() {//刷新绑定数据
        CounsellorData cousellor = GameData.FindCounsellor(curSelectCounsellorId);
        ConfigCounsellorData cc = null;
        if (cousellor != null)
        {
            desc.SetActive(true);
            // Config is looked up at the counsellor's owned level, not at level 1 as in the list.
            cc = ConfigCounsellorDataMgr.Get(curSelectCounsellorId, cousellor.level);
            name.spriteName = cc.name_icon;
            skillName.text = cc.skill_name;
            skillDesc.text= cc.skill_dec;
        }
        else { desc.SetActive(false);TipsWindow.Open("该军师未拥有"); }
    }

    public void ShowCounsellorPanel(bool isShow) {
        go.SetActive(isShow);
    }

    void OnClickMask(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        desc.SetActive(false);
    }
}
