/*
 * Builds and runs a modal pop-up panel: a notice text, optional icon, reward grid or custom
 * buttons, sized to its content and registered with SceneManager. Each constructor builds the
 * panel, adds the text, calls SetText to set the box height from m_padding, adds buttons whose
 * names end in "-" + id, and then registers the box. Input code passes pressed buttons to
 * HandleButtonDown and HandleButtonUp, which match names against this id. On release it constructs
 * a MessageConfirmBoxConfirm whose string tells which button was used, then removes the box.
 * SetVisible, SetParent and RemoveConfirmationBox also act on the optional glow panel that only
 * reward boxes create.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConfirmationBox 
{
    /// <summary>
    /// Font size for every notice text the constructors create.
    /// </summary>
    private const int m_FONTSIZE = 34;
    /// <summary>
    /// Fixed text width that SetText applies before it reads the preferred height, so line wrapping
    /// and the box height follow this width.
    /// </summary>
    private const float m_LINEWIDTH = 600;

    /// <summary>
    /// Basic box. It has two buttons when needsConfirmButton is true and one button otherwise. If
    /// iconTexture is non-empty, the text hangs under an icon. If isIconedText is set, the plain
    /// text is swapped for one made by CreateIconedText.
    /// </summary>
    public ConfirmationBox( string notice, 
                            bool needsConfirmButton, 
                            string id, 
                            string iconTexture = "", 
                            bool isIconedText = false)
    {
        m_id = id;
        m_FONTPATH = SceneText.DefaultFont;

        // A confirm box gets the confirm word plus a question mark as its title. A notice box gets
        // the notice word.
        string title = needsConfirmButton ? 
            SceneText.Localized.General_Confirm + SceneText.Localized.Punctuation_QuestionMark : SceneText.Localized.General_Notice;
        
        guiConfirmationBox = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-PopUpBG",
                                                                    new Rect(0, 0, 565f, 480f),
                                                                    title,
                                                                    (int)SceneLayer.COMMON_NORMAL,
                                                                    GUIStretchType.SQUARE_RATIO,
                                                                    GUIAnchorPoint.MIDDLE_MIDDLE); 
        GameObject iconPanel = null;

        // With an icon, the text is a child of the icon panel. It is anchored to the icon's bottom
        // with a top pivot, so it grows downward below the icon.
        if (iconTexture != string.Empty)
        {
            iconPanel = SceneManager.Instance.CreatePanel("GUI-Panel-Icon", new Vector2(0, 185f), iconTexture, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
            guiConfirmationBox.GetComponent<GUILite>().AddChild(iconPanel);
            iconPanel.transform.localScale = Vector3.one;

            guiNotifText = SceneManager.Instance.CreateText("GUI-Text-Notif", string.Empty, new Vector2(0, -15f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.BOTTOM_MIDDLE);

            iconPanel.GetComponent<GUILite>().AddChild(guiNotifText);            
            guiNotifText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
                    
            // The padding includes the icon height. For example, an icon 150 tall gives 520, so
            // SetText makes the box 520 plus the text height.
            m_padding = iconPanel.GetComponent<RectTransform>().sizeDelta.y + 370f;
        }
        else
        {
            guiNotifText = SceneManager.Instance.CreateText("GUI-Text-Notif", string.Empty, new Vector2(0, 177.5f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.TOP_MIDDLE);    
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiNotifText);
            m_padding = 350f;
        }

        // SetText runs before the iconed-text swap, so the box height comes from measuring the
        // plain text. The iconed replacement is not measured again.
        SetText(notice);

        if (isIconedText)
        {
            // Destroys the plain text object. The replacement is created with the notice already
            // filled in and is placed at the same position and anchor as the text it replaces.
            GameObject.Destroy(guiNotifText);

            if (iconTexture != string.Empty)
            {
                guiNotifText = SceneManager.Instance.CreateIconedText("GUI-Text-Notif", notice, new Vector2(0, -15f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.BOTTOM_MIDDLE);
                iconPanel.GetComponent<GUILite>().AddChild(guiNotifText);
                guiNotifText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
            }
            else
            {
                guiNotifText = SceneManager.Instance.CreateIconedText("GUI-Text-Notif", notice, new Vector2(0, 177.5f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.TOP_MIDDLE);
                guiConfirmationBox.GetComponent<GUILite>().AddChild(guiNotifText);
            }
        }

        // Cancel is pivoted on its right edge at x = -10 and Confirm on its left edge at x = 10.
        // This leaves a 20-unit gap centred on the box.
        if (needsConfirmButton)
        {
            guiCancelButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Cancel-" + id, new Vector2(-10f, 55f), SceneText.Localized.General_Cancel, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiCancelButton.GetComponent<RectTransform>().pivot = new Vector2(1f, 0);

            guiConfirmButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Confirm-" + id, new Vector2(10f, 55f), SceneText.Localized.General_Confirm, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiConfirmButton.GetComponent<RectTransform>().pivot = new Vector2(0, 0);

            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiConfirmButton);
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiCancelButton);
            guiCancelButton.transform.localScale = Vector3.one;
            guiConfirmButton.transform.localScale = Vector3.one;
        }
        else
        {
            // The single button keeps the Cancel name but shows the OK label. Releasing it
            // therefore takes the Cancel path in HandleButtonUp and sends "Close-" + id.
            guiCancelButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Cancel-" + id, new Vector2(0f, 55f), SceneText.Localized.General_OK, (int)SceneLayer.COMMON_NORMAL, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiCancelButton);
            guiCancelButton.transform.localScale = Vector3.one;
        }

        SceneManager.Instance.AddConfirmationBox(this);
    }

    public ConfirmationBox( string notice, 
                            string title, 
                            bool needsConfirmButton, 
                            string id,
                            string iconTex = "",
                            bool isIconedText = false) : this(notice, needsConfirmButton, id, iconTex, isIconedText)
    {
        guiConfirmationBox.GetComponent<GUILiteDynamicPanel>().SetText(title);
    }

    /// <summary>
    /// Box with one button per entry in buttonTextList. Each button is named "GUI-Button-" + text +
    /// "-" + id, and HandleButtonUp reports which one was pressed.
    /// </summary>
    public ConfirmationBox( string notice, 
                            string id,
                            List<string> buttonTextList)
    {
        m_id = id;
        m_FONTPATH = SceneText.DefaultFont;
        
        guiConfirmationBox = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-PopUpBG",
                                                                    new Rect(0, 0, 565f, 480f),
                                                                    SceneText.Localized.General_Notice,
                                                                    (int)SceneLayer.COMMON_NORMAL,
                                                                    GUIStretchType.SQUARE_RATIO,
                                                                    GUIAnchorPoint.MIDDLE_MIDDLE);

        guiNotifText = SceneManager.Instance.CreateText("GUI-Text-Notif", string.Empty, new Vector2(0, 177.5f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.TOP_MIDDLE);    
        guiConfirmationBox.GetComponent<GUILite>().AddChild(guiNotifText);
        m_padding = 350f;

        SetText(notice);
            
        for (int i=0;i<buttonTextList.Count;i++)
        {
            // Spaces the buttons evenly across 800 units centred on zero. With 3 buttons the step
            // is 800/4 = 200, which gives x = -200, 0 and 200. With 1 button it gives x = 0.
            float xPos = -400f + 800f/(buttonTextList.Count+1) * (i+1);
            GameObject guiButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-" + buttonTextList[i] + "-" + id, new Vector2(xPos, 55f), buttonTextList[i], 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiButton);
            guiButton.transform.localScale = Vector3.one;
        }

        // A non-null list is what lets HandleButtonDown and HandleButtonUp check custom button
        // names.
        m_buttonTextList = buttonTextList;
        SceneManager.Instance.AddConfirmationBox(this);
    }

    /// <summary>
    /// Reward box. It places up to three item panels per row, adds a rotating glow behind them, and
    /// keeps a merged reward list for SetVisible. Each reward is an int pair: resource type, then
    /// quantity.
    /// </summary>
    public ConfirmationBox( string notice, 
                            bool needsConfirmButton, 
                            string id, 
                            List<int[]> rewards)
    {
        m_id = id;
        m_FONTPATH = SceneText.DefaultFont;
        
        guiConfirmationBox = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-PopUpBG",
                                                                    new Rect(0, 0, 565f, 480f),
                                                                    SceneText.Localized.General_Acquired,
                                                                    (int)SceneLayer.COMMON_NORMAL,
                                                                    GUIStretchType.SQUARE_RATIO,
                                                                    GUIAnchorPoint.MIDDLE_MIDDLE);

        guiGlow = SceneManager.Instance.CreatePanel("GUI-Panel-LogoGlow", new Vector2(0, 0), "Textures/GUI/InGame/Results/rays_purple", (int)SceneLayer.COMMON_LOWEST, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        guiGlow.GetComponent<GUILitePanel>().AddRotation(0f, -360f, 5f, Easing.TYPE.LERP);
        guiGlow.GetComponent<GUILitePanel>().RotationMode = WrapMode.Loop;
        // SimplifyRewardsList resolves random darklet entries in place on the same list object.
        // The layout loop below therefore places the resolved, unmerged entries.
        m_rewardList = SimplifyRewardsList(rewards);

        float itemSize = 0;
        float padding = 195f;

        int numItem = 0;
        int numRow = 0;
        // Number of items in the current row, capped at 3. The row is centred by the x formula
        // below.
        int numItemsInRow = (rewards.Count >= 3) ? 3 : rewards.Count;

        for (int i=0; i<rewards.Count; i++)
        {
            ResourceType resType = (ResourceType)rewards[i][0];
            int qty = rewards[i][1];
            // x is centred on the row and y steps down by 195 per row. For 5 rewards, row 0 has 3
            // items at x = -195, 0 and 195. Row 1 has 2 items at x = -97.5 and 97.5, with y =
            // 197.5 + 195 = 392.5.
            GameObject rwd_type = SceneManager.Instance.CreateItemPanel("GUI-Panel-Reward-" + i, new Vector2(-(padding*(numItemsInRow-1)/2)+numItem*padding,197.5f+numRow*padding), resType, (int)SceneLayer.COMMON_FRONT+i, GUIAnchorPoint.TOP_MIDDLE, qty, true, false);
            
            guiConfirmationBox.GetComponent<GUILite>().AddChild(rwd_type);
            rwd_type.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);

            itemSize = rwd_type.GetComponent<RectTransform>().sizeDelta.y;
            
            numItem++;
            // A new row starts only when more items follow, so exactly 3 rewards keeps numRow at
            // 0.
            if (numItem >= 3 && i != rewards.Count-1)
            {
                numItem = 0;
                
                numRow++;
                numItemsInRow = (rewards.Count - numRow * 3 >= 3) ? 3 : rewards.Count - numRow * 3;
            }
        }

        
        // Padding covers the last item's height plus 195 for each extra row, plus a 410 base. When
        // a notice is present, 30 more is added below.
        m_padding = itemSize + (numRow*padding) + 410;
        if (!string.IsNullOrEmpty(notice))
        {
            guiNotifText = SceneManager.Instance.CreateText("GUI-Text-Notif", string.Empty, new Vector2(0, 165f), m_FONTPATH, (int)SceneLayer.COMMON_BACK, m_FONTSIZE, GUIAnchorPoint.BOTTOM_MIDDLE);    
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiNotifText);
            m_padding += 30f;
        }

        // With an empty or null notice, guiNotifText stays null. SetText then gets an empty
        // string, which sizes the box from m_padding alone and never touches the text.
        SetText(notice ?? string.Empty);

        if (needsConfirmButton)
        {
            guiCancelButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Cancel-" + id, new Vector2(-10f, 55f), SceneText.Localized.General_Cancel, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiCancelButton.GetComponent<RectTransform>().pivot = new Vector2(1f, 0);

            guiConfirmButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Confirm-" + id, new Vector2(10f, 55f), SceneText.Localized.General_Confirm, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiConfirmButton.GetComponent<RectTransform>().pivot = new Vector2(0, 0);

            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiConfirmButton);
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiCancelButton);
            guiCancelButton.transform.localScale = Vector3.one;
            guiConfirmButton.transform.localScale = Vector3.one;
        }
        else
        {
            // As in the basic box, the lone button carries the Cancel name, so confirming a reward
            // sends "Close-" + id.
            guiCancelButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Cancel-" + id, new Vector2(0f, 55f), SceneText.Localized.General_Confirm, (int)SceneLayer.COMMON_NORMAL, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
            guiConfirmationBox.GetComponent<GUILite>().AddChild(guiCancelButton);
            guiCancelButton.transform.localScale = Vector3.one;
        }

        SceneManager.Instance.AddConfirmationBox(this);
    }

    /// <summary>
    /// Same as the rewards constructor, then replaces the panel title with the given one.
    /// </summary>
    public ConfirmationBox( string notice, 
                            string title, 
                            bool needsConfirmButton, 
                            string id, 
                            List<int[]> rewards) : this(notice, needsConfirmButton, id, rewards)
    {
        guiConfirmationBox.GetComponent<GUILiteDynamicPanel>().SetText(title);
    }

    public GameObject CancelButton
    {
        get { return guiCancelButton; }
    }

    public GameObject ConfirmButton
    {
        get { return guiConfirmButton; }
    }

    public string ID
    {
        get { return m_id; }
    }

    //Returns true if the ID of the input object is of this instance
    public bool HandleButtonDown(GameObject obj)
    {
        string id = obj.GetComponent<GUILiteButton>().ID;
        if ((id == "GUI-Button-Cancel-" + m_id) || 
            (id == "GUI-Button-Confirm-" + m_id))
        {
            AudioManager.Instance.PlayOnce(
                (int)SoundNames.SFX_UI_SELECT,
                SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

        // m_buttonTextList is null except in the button-list constructor, so only those boxes
        // check custom names.
        if (m_buttonTextList != null)
        {
            foreach(string buttonText in m_buttonTextList)
            {
                 if (id == "GUI-Button-" + buttonText + "-" + m_id)
                 {
                     AudioManager.Instance.PlayOnce(
                         (int)SoundNames.SFX_UI_SELECT,
                         SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                     return true;
                 }
            }
        }
        return false;
    }

    //Returns true if the ID of the input object is of this instance
    public bool HandleButtonUp(GameObject obj)
    {
        string id = obj.GetComponent<GUILiteButton>().ID;
        if (id == "GUI-Button-Cancel-" + m_id)
        {
            new MessageConfirmBoxConfirm("Close-" + m_id);
            RemoveConfirmationBox();
            return true;
        }

        if (id == "GUI-Button-Confirm-" + m_id)
        {
            new MessageConfirmBoxConfirm(m_id);
            RemoveConfirmationBox();
            return true;
        }

        if (m_buttonTextList != null)
        {
            foreach(string buttonText in m_buttonTextList)
            {
                 if (id == "GUI-Button-" + buttonText + "-" + m_id)
                 {
                    new MessageConfirmBoxConfirm(buttonText + "-" + m_id);
                    RemoveConfirmationBox();
                    return true;
                 }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows or hides the panel and glow together. Every show plays a sound chosen by box type and,
    /// for rewards, recomputes the darklet star total.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        guiConfirmationBox.SetActive(isVisible);
        if (guiGlow != null)
        {
            guiGlow.SetActive(isVisible);
        }

        if (isVisible)
        {
            // Ratings or rewards
            if (m_rewardList != null || 
                m_id == "Ratings Prompt" ||
                m_id == "Ending")
            {
                AudioManager.Instance.PlayOnce(
                    (int)SoundNames.SFX_UI_NEW,
                    SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            }

            if (m_id == "Quit App")
            {
                AudioManager.Instance.PlayOnce(
                    (int)SoundNames.SFX_UI_SELECT,
                    SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            }

            // Adds up darklet stars from the merged reward list. For each quantity, it adds the
            // star value of rank C, B or A for the small, medium or large range. Bundle types
            // count 8 times.
            if (m_rewardList != null)
            {
                int count = 0;
                foreach(int[] reward in m_rewardList)
                {
                    if (ItemSettings.IsXPDarkletReward(reward))
                    {
                        if ((int)reward[0] >= (int)ResourceType.SMALL_XP_DARKLET_BUNDLE && 
                            (int)reward[0] <= (int)ResourceType.SMALL_XP_DARKLET_RANDOM)
                        {
                            // Example: if the rank C star value is 5 and the entry is a small
                            // bundle with quantity 2, this gives 5 × 2 = 10, then × 8 = 80.
                            int darkletStars = DOTSettings.GetDarkletStarValue(Darklet_Data.Ranks.C) * reward[1];

                            if ((int)reward[0] == (int)ResourceType.SMALL_XP_DARKLET_BUNDLE)
                            {
                                darkletStars *= 8;
                            }
                            count += darkletStars;
                        }
                        else if ((int)reward[0] >= (int)ResourceType.MED_XP_DARKLET_BUNDLE && 
                            (int)reward[0] <= (int)ResourceType.MED_XP_DARKLET_RANDOM)
                        {
                            int darkletStars = DOTSettings.GetDarkletStarValue(Darklet_Data.Ranks.B) * reward[1];
                            if ((int)reward[0] == (int)ResourceType.MED_XP_DARKLET_BUNDLE)
                            {
                                darkletStars *= 8;
                            }
                            count += darkletStars;
                        }
                        else if ((int)reward[0] >= (int)ResourceType.LARGE_XP_DARKLET_BUNDLE && 
                            (int)reward[0] <= (int)ResourceType.LARGE_XP_DARKLET_RANDOM)
                        {
                            int darkletStars = DOTSettings.GetDarkletStarValue(Darklet_Data.Ranks.A) * reward[1];
                            if ((int)reward[0] == (int)ResourceType.LARGE_XP_DARKLET_BUNDLE)
                            {
                                darkletStars *= 8;
                            }
                            count += darkletStars;
                        }
                    }
                }

                // The total is passed negated and only when the current scene is the menu HUD.
                // Nothing happens when the rewards hold no darklets.
                if (count > 0 && SceneManager.Instance.CurrentScene is SceneMenuHUD)
                {
                    SceneMenuHUD scene = (SceneMenuHUD)SceneManager.Instance.CurrentScene;
                    scene.CreateDotPointsPanel(-count);
                }
            }
        }
    }

    /// <summary>
    /// The glow is added as a sibling under the same parent, not as a child of the box, and is
    /// scaled to 1.4.
    /// </summary>
    public void SetParent(GameObject parent)
    {
        parent.GetComponent<GUILite>().AddChild(guiConfirmationBox);
        if (guiGlow != null)
        {
            parent.GetComponent<GUILite>().AddChild(guiGlow);
            guiGlow.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        }
    }

    public void RemoveConfirmationBox()
    {
        // Boxes with these two ids are never destroyed or unregistered. HandleButtonUp still sends
        // its message and returns true, but the box stays on screen.
        if (m_id == "OutdatedVersion" || m_id == "ServerMaintenence")
        {
            return;
        }

        GameObject.Destroy(guiConfirmationBox);
        if (guiGlow != null)
        {
            GameObject.Destroy(guiGlow);
        }
        // Unregisters the box after its objects are destroyed.
        SceneManager.Instance.RemoveConfirmBox(this);
    }

    /// <summary>
    /// Resizes the box to the text height plus m_padding. For example, text with a preferred height
    /// of 80 and padding 350 gives a box 430 tall. An empty string sets the height to m_padding
    /// alone and leaves the text object alone.
    /// </summary>
    public void SetText(string text)
    {
        if (text == string.Empty)
        {
            guiConfirmationBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_padding);
        }
        else
        {
            // The ContentSizeFitter is removed before the text is sized by hand. Otherwise it
            // would drive the size of the RectTransform instead of the width and height set below.
            if (guiNotifText.GetComponent<ContentSizeFitter>() != null)
            {
                GameObject.Destroy(guiNotifText.GetComponent<ContentSizeFitter>());
            }
            guiNotifText.GetComponent<GUILiteText>().SetText(text);
            guiNotifText.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_LINEWIDTH);
            // The height comes from preferredHeight at the 600 width set above, so that width must
            // be applied first.
            guiNotifText.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, guiNotifText.GetComponent<Text>().preferredHeight);
            
            guiConfirmationBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, guiNotifText.GetComponent<RectTransform>().sizeDelta.y + m_padding);
        }
    }

    /// <summary>
    /// Merges rewards of the same type by summing their quantities. PURE_AETHER entries are kept as
    /// separate pairs and come first. For example, [[A,2],[B,1],[A,3]] becomes [A,5] and [B,1], in
    /// dictionary enumeration order.
    /// </summary>
    public List<int[]> SimplifyRewardsList(List<int[]> rewards)
    {
        // This mutates the caller's list: random darklet entries are replaced by their resolved
        // entries.
        rewards = ResolveXPDarkletRewards(rewards);

        List<int[]> simplifiedRewards = new List<int[]>();
        Dictionary<int, int> rewardStack = new Dictionary<int, int>();

        foreach (int[] r in rewards)
        {
            if (r[0] == (int)ResourceType.PURE_AETHER)
            {
                simplifiedRewards.Add(r);
                continue;
            }
            int val;
            if (rewardStack.TryGetValue(r[0], out val))
            {
                rewardStack[r[0]] = val + r[1];
            }
            else
            {
                rewardStack.Add(r[0], r[1]);
            }
        }

        foreach (KeyValuePair<int, int> entry in rewardStack)
        {
            simplifiedRewards.Add(new int[2]{entry.Key, entry.Value});
        }

        return simplifiedRewards;
    }

    /// <summary>
    /// Replaces each random darklet entry of quantity n with n entries of quantity 1. Each resolved
    /// type comes from ItemSettings.ResolveXPDarklet. The list is changed in place and also
    /// returned. An entry with quantity 0 is removed and nothing is added in its place.
    /// </summary>
    public List<int[]> ResolveXPDarkletRewards(List<int[]> rewards)
    {
        List<int> remove = new List<int>();
        for (int r=0; r<rewards.Count; r++)
        {
            ResourceType resType = (ResourceType)rewards[r][0];
            if (resType == ResourceType.SMALL_XP_DARKLET_RANDOM ||
                resType == ResourceType.MED_XP_DARKLET_RANDOM ||
                resType == ResourceType.LARGE_XP_DARKLET_RANDOM)
            {
                // New entries are appended to the end of the same list. The outer loop re-reads
                // rewards.Count, so appended entries are visited too.
                for(int i=0; i<rewards[r][1]; i++)
                {
                    ResourceType xpResType = ItemSettings.ResolveXPDarklet(resType);
                    
                    if (resType != ResourceType.NONE)
                    {
                        rewards.Add(new int[2]{(int)xpResType, 1});                                
                    }
                }
                remove.Add(r);
            }
        }
        
        // Removes from the highest index down so earlier indices stay valid. Appended entries come
        // after all original ones, so they do not shift the stored indices. For example,
        // [[X,5],[small random,2]] becomes [X,5] followed by two resolved [type,1] entries.
        for (int i = remove.Count - 1; i >= 0; i--)
        {
            rewards.RemoveAt(remove[i]);
        }

        return rewards;
    }

    private GameObject guiConfirmationBox;
    /// <summary>
    /// Created only by the rewards constructor and null otherwise, which is why the show, parent
    /// and remove methods check it.
    /// </summary>
    private GameObject guiGlow;
    private GameObject m_title;
    private string m_id;
    /// <summary>
    /// Null in a reward box with an empty notice.
    /// </summary>
    private GameObject guiNotifText;
    /// <summary>
    /// Vertical space added to the text height when SetText sizes the box. Each constructor sets it
    /// before calling SetText.
    /// </summary>
    private float m_padding;
    private List<string> m_buttonTextList;
    /// <summary>
    /// Set only by the rewards constructor, and SetVisible uses it to pick the reward sound and
    /// star count.
    /// </summary>
    private List<int[]> m_rewardList;
    private bool m_isRewardConfirmBox;
    private string m_FONTPATH;
    private GameObject guiCancelButton;
    /// <summary>
    /// Assigned only when needsConfirmButton is true, so ConfirmButton returns null otherwise.
    /// </summary>
    private GameObject guiConfirmButton;
}
